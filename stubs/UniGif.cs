// Stand-in for the UniGif library: decodes a GIF's frames with StbImageSharp and reads the loop
// count from its NETSCAPE2.0 block.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using StbImageSharp;
using UnityEngine;

public static class UniGif
{
    public class GifTexture
    {
        public Texture2D m_texture2d;
        public float m_delaySec;

        public GifTexture(Texture2D texture2d, float delaySec)
        {
            m_texture2d = texture2d;
            m_delaySec = delaySec;
        }
    }

    /// <summary>Calls back with every frame, the loop count (0 without a NETSCAPE2.0 block), width and height; with null textures when the bytes are not a GIF.</summary>
    public static IEnumerator GetTextureListCoroutine(byte[] bytes, Action<List<GifTexture>, int, int, int> callback,
        FilterMode filterMode = FilterMode.Bilinear, TextureWrapMode wrapMode = TextureWrapMode.Clamp, bool debugLog = false)
    {
        List<GifTexture> frames = new List<GifTexture>();
        int width = 0, height = 0;
        try
        {
            if (bytes == null || bytes.Length < 6 || Encoding.ASCII.GetString(bytes, 0, 4) != "GIF8")
                throw new InvalidDataException("not a GIF");
            foreach (AnimatedFrameResult frame in ImageResult.AnimatedGifFramesFromStream(new MemoryStream(bytes), ColorComponents.RedGreenBlueAlpha))
            {
                width = frame.Width;
                height = frame.Height;
                Texture2D texture = new Texture2D(width, height);
                texture.LoadRawTextureData(frame.Data);
                texture.filterMode = filterMode;
                texture.wrapMode = wrapMode;
                frames.Add(new GifTexture(texture, frame.DelayInMs / 1000f));
            }
        }
        catch (Exception e)
        {
            if (debugLog)
                Debug.LogError(e.Message);
            frames = null;
        }
        if (frames != null && frames.Count == 0)
            frames = null;
        callback(frames, frames == null ? 0 : LoopCount(bytes), width, height);
        // Decoding and the callback both finish before the first step returns, so the callback has
        // already run once the coroutine starts. UniGif itself yields during decoding.
        yield break;
    }

    static int LoopCount(byte[] bytes)
    {
        byte[] tag = Encoding.ASCII.GetBytes("NETSCAPE2.0");
        for (int i = 0; i + tag.Length + 4 < bytes.Length; i++)
        {
            int j = 0;
            while (j < tag.Length && bytes[i + j] == tag[j])
                j++;
            if (j == tag.Length)
                return bytes[i + j + 2] | bytes[i + j + 3] << 8;
        }
        return 0;
    }
}
