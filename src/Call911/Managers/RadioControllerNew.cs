namespace Call911.Managers
{
    using Call911.General;
    using UnityEngine;

    /// <summary>
    /// The police radio chatter behind the duty: on when the duty starts, off when it ends or a
    /// call is answered.
    /// </summary>
    public class RadioControllerNew : Singleton<RadioControllerNew>
    {
        public AudioSource chatter;

        public void play()
        {
            chatter.Play();
        }

        public void mute()
        {
            chatter.Stop();
        }
    }
}
