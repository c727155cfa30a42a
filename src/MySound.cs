/*
 * Plays one looping background track and one-shot sound effects through two AudioSource components
 * that init adds to this GameObject, taking clips from loadR. The soundOff flag gates playback:
 * while it is set, bgm still swaps the clip but does not start it, and se calls do nothing.
 * nowBgmName remembers the current track so setOn can resume it. init must run before any other
 * call, since every method uses the two sources; Start runs it only if it has not run yet.
 */
using UnityEngine;

public class MySound : MonoBehaviour
{
    MyWork w;

    bool soundOff = false;
    string nowBgmName = string.Empty;

    AudioSource audioBgm;
    AudioSource audioSe;

    /// <summary>
    /// Preloaded effect clips by index; seLoad fills from 0, so at most 30 names fit.
    /// </summary>
    AudioClip[] clip = new AudioClip[30];
    bool initOK = false;
    float volumeBgm = 1.0f;
    float volumeSe = 1.0f;

    //---------------------------
    // start
    void Start()
    {
        if (initOK == false)
        {
            init();
        }
    }//start

    //------------------------
    // init
    //------------------------
    public void init()
    {
        if (w == null) w = gameObject.AddComponent<MyWork>();
        audioBgm = gameObject.AddComponent<AudioSource>();
        audioSe = gameObject.AddComponent<AudioSource>();
        // spatialBlend 0 makes both sources play as 2D, so their level does not depend on where
        // the listener is.
        audioBgm.spatialBlend = 0;
        audioSe.spatialBlend = 0;
        initOK = true;
    }

    //------------------------
    // update
    //------------------------
    void Update()
    {

    }//update

    //------------------------
    // サウンドスイッチオフ
    //------------------------
    public void setOff(bool off)
    {
        // The pause comes before soundOff is set because bgmPause does nothing once sound is
        // already off.
        if (off) bgmPause();
        soundOff = off;
    }

    public void setOff()
    {
        bgmPause();
        soundOff = true;
    }

    public void setOn()
    {
        soundOff = false;
        bgmReplay();
    }

    //----------------------------------
    // ボリューム設定
    //----------------------------------
    public void setVolumeBgm(float v)
    {
        volumeBgm = v;
        audioBgm.volume = v;
    }

    public void setVolumeSe(float v)
    {
        volumeSe = v;
        audioSe.volume = v;
    }

    //-------------------------------
    // bgm
    #region bgm
    //-------------------------------
    public void bgm(string name)
    {
        nowBgmName = name;
        audioBgm.Stop();
        AudioClip m = (AudioClip)w.loadR(name);
        audioBgm.clip = m;
        audioBgm.loop = true;
        // When sound is off the clip is still assigned, so setOn can start it later through
        // bgmReplay.
        if (soundOff) return;
        audioBgm.Play();
    }

    public void bgmReplay()
    {
        if (soundOff) return;
        if (nowBgmName.Length == 0) return;
        audioBgm.Play();
    }

    public void bgmPause()
    {
        if (soundOff) return;
        audioBgm.Pause();
    }

    public void bgmStop()
    {
        nowBgmName = string.Empty;
        audioBgm.Stop();
        if (soundOff) return;
    }
    #endregion


    //-------------------------------
    // se
    #region se
    //-------------------------------
    public void seLoad(string[] names)
    {
        if (w == null) w = gameObject.AddComponent<MyWork>();
        for (int i = 0; i < names.GetLength(0); i++)
        {
            clip[i] = (AudioClip)w.loadR(names[i]);
        }
    }

    public void se(int index)
    {
        if (soundOff) return;
        audioSe.PlayOneShot(clip[index]);
    }

    public void se(string path)
    {
        if (soundOff) return;
        audioSe.PlayOneShot((AudioClip)w.loadR(path));
    }
    #endregion


    public void bgm2(string name)
    {
        bgm("sound/bgm/"+name);
    }

    public void seLoad2(string[] names)
    {
        for (int i = 0; i < names.GetLength(0); i++)
        {
            // The prefix is written into the passed array, so the caller's array ends up holding
            // the full paths.
            names[i] = "sound/se/" + names[i];
        }
        seLoad(names);
    }
}
