/*
 * Plays a clip from MyAudioClips, chosen by name, as a one-shot on the attached AudioSource.
 */
using UnityEngine;
 
public class SoundPlayer : MonoBehaviour {
    public AudioClip[] MyAudioClips;
 
 
    // Use this for initialization
    void Start ()
    {
    }
 
    // Update is called once per frame
    void Update () {
    }
 
    private void PlaySoundWithName(string sname)
    {
        AudioClip sound = null;
 
        // The first clip with a matching name wins, and an unknown name plays nothing.
        foreach (AudioClip clip in MyAudioClips)
        {
            if(clip.name == sname)
            {
                sound = clip;
                break;
            }
        }
 
        if(sound != null)
        {
            GetComponent<AudioSource>().PlayOneShot(sound);
        }
    }
}
