using UnityEngine;
using UnityEngine.SceneManagement;

public class Test : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
        // This object and the message UI survive the switch to scene "test2".
        DontDestroyOnLoad(MessageMgr.Instance.CreateMessageUI("asdasd", "asdasdas", true, null));


    }
	
	// Update is called once per frame
	void Update () {
       if(Input.GetKeyDown(KeyCode.Space))
        {
            SceneManager.LoadScene("test2");
        }
	}
}
