namespace Call911.Managers
{
    using System.Collections;
    using Call911.General;
    using UnityEngine;

    /// <summary>
    /// The music between duties: it fades out when a duty starts and back in when it ends.
    /// </summary>
    public class MenuAudio : Singleton<MenuAudio>
    {
        public AudioSource music;
        public float fadeTime = 2f;
        public float maxVolume = 1f;

        public void fadeout()
        {
            StopAllCoroutines();
            StartCoroutine(fade(0f));
        }

        public void fadein()
        {
            StopAllCoroutines();
            if (!music.isPlaying)
                music.Play();
            StartCoroutine(fade(maxVolume));
        }

        private IEnumerator fade(float to)
        {
            while (music.volume != to)
            {
                music.volume = Mathf.MoveTowards(music.volume, to, maxVolume * Time.deltaTime / fadeTime);
                yield return null;
            }
            if (to == 0f)
                music.Stop();
        }
    }
}
