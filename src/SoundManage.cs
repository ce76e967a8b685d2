/*
 * Plays looping background music on a single lazily created AudioSource. Short effects are pooled
 * by name under a persistent Sound object. PlayerSound reuses an idle pooled source of the same
 * name, or instantiates one from the DefinitionAudioSource prefab, so copies of one sound can
 * overlap. The account cache's music and sound switches are checked only when playback starts, so
 * turning them off stops nothing already playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManage : MonoBehaviour
{

    /// <summary>
    /// Creates a persistent S_SoundManage object on first use. Awake also assigns the instance, so
    /// a manager placed in a scene replaces it when it wakes.
    /// </summary>
    public static SoundManage GetInstance()
    {
        if (S_Instance == null)
        {
            var temp = new GameObject("S_SoundManage");
            S_Instance = temp.AddComponent<SoundManage>();
            DontDestroyOnLoad(temp);
        }

        return S_Instance;
    }

    private static SoundManage S_Instance = null;

    public AudioSource Music;
    private GameObject Sound;
    public List<SoundInfo> SoundList = new List<SoundInfo>();

    private void Awake()
    {
        S_Instance = this;
        
        // Sound parents every pooled effect source and survives scene loads, so the pool is kept
        // between scenes.
        if (Sound == null)
        {
            Sound = new GameObject();
            Sound.name = "Sound";
            DontDestroyOnLoad(Sound);
        }

    }
    public void PlayMusic(string musicName)
    {
        if (!GameAccountCahche.GetInstance().GameCacheInfo.IsOpenMusic)
        {
            return;
        }
        // The music source is a child of this manager. Once it exists, the clip is reloaded only
        // when the name differs, and playback starts again.
        if (!Music)
        {
            GameObject music = new GameObject();
            music.transform.SetParent(transform);
            music.name = musicName;
            Music = music.AddComponent<AudioSource>();
            Music.clip = Resources.Load(ConstData.MusicPath + musicName) as AudioClip;
            Music.loop = true;
            Music.Play();
            return;
        }
        else
        {
            if (musicName != Music.clip.name)
            {
                Music.clip = Resources.Load(ConstData.MusicPath + musicName) as AudioClip;
            }
            Music.loop = true;
            Music.Play();
        }
    }
    public void PlayerSound(GameObject target, string soundName, bool is3D = false)
    {
        if (!GameAccountCahche.GetInstance().GameCacheInfo.IsOpenSound)
        {
            return;
        }
        bool isFind = false;
        for (int i = 0; i < SoundList.Count; i++)
        {
            // Only a source that has stopped is reused. If every source of that name is still
            // playing, a new one is added, so the pool grows to the largest overlap.
            if (SoundList[i].Name == soundName && SoundList[i].Sound.isPlaying == false)
            {
                SoundList[i].Sound.transform.position = target.transform.position;
                SoundList[i].Sound.spatialBlend = is3D ? 1 : 0;
                SoundList[i].Sound.Play();
                isFind = true;
                break;
            }
        }

        if (!isFind)
        {
            SoundInfo info = new SoundInfo();
            info.Name = soundName;
            GameObject soundobj = Instantiate(Resources.Load("Prefab/DefinitionAudioSource")) as GameObject;
            soundobj.name = soundName;
            soundobj.transform.SetParent(Sound.transform);
            soundobj.transform.position = target.transform.position;

            info.Sound = soundobj.GetComponent<AudioSource>();
            info.Sound.clip = Resources.Load(ConstData.SoundPath + soundName) as AudioClip;
            info.Sound.spatialBlend = is3D ? 1 : 0;
            info.Sound.Play();
            
            SoundList.Add(info);
        }
    }


    public void StopMusic()
    {
        if (Music)
        {
            Music.Stop();
        }
    }
    /// <summary>
    /// 主要是切换场景的时候停止死亡的声音
    /// </summary>
    public void StopAllSound()
    {
        for (int i = 0; i < SoundList.Count; i++)
        {
            SoundList[i].Sound.Stop();
        }
    }
    public void OpenOrCloseMusic(bool isOpen)
    {
        GameAccountCahche.GetInstance().GameCacheInfo.IsOpenMusic = isOpen;
    }

    public void OpenOrCloseSound(bool isOpen)
    {
        GameAccountCahche.GetInstance().GameCacheInfo.IsOpenSound = isOpen;
    }

    public class SoundInfo
    {
        public string Name;
        public AudioSource Sound;
    }
}
