// Stand-in for UnityEngine.AudioClip (Unity engine): a blank clip that only knows its length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int samples, frequency;
        AudioClip() { }
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }
}
