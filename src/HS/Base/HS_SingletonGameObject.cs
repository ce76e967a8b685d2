using UnityEngine;

namespace HS.Base
{
    /// <summary>
    /// One T for the whole game, on an object of its own that is kept across scenes.
    /// </summary>
    public class HS_SingletonGameObject<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T S_Instance = null;

        public static T GetInstance()
        {
            if (S_Instance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                S_Instance = obj.AddComponent<T>();
                DontDestroyOnLoad(obj);
            }
            return S_Instance;
        }
    }
}
