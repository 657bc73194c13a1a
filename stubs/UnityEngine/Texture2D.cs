// Stand-in for the game engine (UnityEngine): Texture2D keeps only its size (nothing draws); LoadImage reads a PNG's size.
using System;
using System.Buffers.Binary;

namespace UnityEngine {
    public class Texture2D : Texture {
        static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        public bool LoadImage(byte[] data) {
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(PngSignature)) return false;
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
    }
}
