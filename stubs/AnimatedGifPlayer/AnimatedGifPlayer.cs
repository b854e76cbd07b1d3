// A stand-in for the OldMoatGames AnimatedGifPlayer plug-in: loads the named GIF and counts its frames; renders nothing.
using System.IO;
using UnityEngine;

namespace OldMoatGames
{
    public enum GifPath { PersistentDataPath }

    public class AnimatedGifPlayer : MonoBehaviour
    {
        public GifPath Path;
        public string FileName = "";
        public bool AutoPlay;

        public int FrameCount { get; private set; }

        /// <summary>Reads FileName under the Path folder (a full FileName stands as it is).</summary>
        public void Init()
        {
            string file = System.IO.Path.Combine(Application.persistentDataPath, FileName);
            FrameCount = File.Exists(file) ? CountFrames(File.ReadAllBytes(file)) : 0;
            if (FrameCount == 0)
                Debug.LogWarning("AnimatedGifPlayer: cannot read a GIF from " + file);
        }

        /// <summary>Walks the GIF blocks and counts the image descriptors; 0 when the data is not a GIF.</summary>
        static int CountFrames(byte[] b)
        {
            if (b.Length < 13 || b[0] != 'G' || b[1] != 'I' || b[2] != 'F') return 0;
            int i = 13, frames = 0;
            if ((b[10] & 0x80) != 0) i += 3 << ((b[10] & 7) + 1);
            while (i < b.Length)
            {
                byte kind = b[i++];
                if (kind == 0x3B) return frames;
                if (kind == 0x2C)
                {
                    if (i + 9 > b.Length) return 0;
                    byte packed = b[i + 8];
                    i += 9;
                    if ((packed & 0x80) != 0) i += 3 << ((packed & 7) + 1);
                    i++; // LZW minimum code size
                    frames++;
                }
                else if (kind == 0x21) i++; // extension label
                else return 0;
                while (i < b.Length && b[i] != 0) i += b[i] + 1; // data sub-blocks
                i++;
            }
            return frames;
        }
    }
}
