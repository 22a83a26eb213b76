// Stand-in for UnityEngine.AudioListener (Unity engine): the global volume.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        static float _volume = 1;
        static AudioListener() => Host.AddResetter(() => _volume = 1);
        public static float volume { get => _volume; set => _volume = value; }
    }
}
