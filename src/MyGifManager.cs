/*
 * Holds one GIF's frames and metadata, mirrors them to the persistent data folder, and keeps the
 * session list of such GIFs. Building a MyGifManager writes each frame as a PNG plus a text file
 * of metadata and delays, skipping any file that already exists. MyGifs looks names up in its list
 * and falls back to checking for or loading those files. Anything it loads or is given is added to
 * allGifs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;

[System.Serializable]
public class MyGifManager{

    public string Name;
    public int ID;
    public List<UniGif.GifTexture> MyGif;
    public int LoopCount;
    public int Width;
    public int Height;

    /// <summary>
    /// These values must match MyGifs.Key and TextureExtention, which the readers use to rebuild
    /// the same paths.
    /// </summary>
    string Key = "_gif_";
    string TextureExtention = ".png";

    public MyGifManager (string name, int id, List<UniGif.GifTexture> mygif, int loopcount, int width, int height)
    {
        Name = name;
        ID = id;
        MyGif = mygif;
        LoopCount = loopcount;
        Width = width;
        Height = height;

        // using persistent folder
        string path = Application.persistentDataPath+"/"+Name + Key;

        // For name abc the frames go to abc_gif_0.png, abc_gif_1.png and so on, and the metadata
        // goes to abc_gif_.txt.
        int TexCounter = 0;

        string contentToStore = name + "\n" +
            id.ToString() + "\n" +
            loopcount.ToString() + "\n" +
            width.ToString() + "\n" +
            height.ToString();

            

        foreach (UniGif.GifTexture tex in MyGif)
        {
            // Save texures on persistant file here
            byte[] bytes = tex.m_texture2d.EncodeToPNG ();

            // Frame files already on disk are left as they are, so rebuilding a GIF from disk does
            // not rewrite them. The delay line is appended either way.
            if (!File.Exists (path + TexCounter + TextureExtention))
            {
                File.WriteAllBytes (path + TexCounter + TextureExtention, bytes);

                TexCounter++;
            }
            contentToStore += "\n" + tex.m_delaySec;
        }

        // Save as txt on persistant file here
        if (!File.Exists (path + ".txt"))
        {
            File.WriteAllText (path + ".txt", contentToStore);
        }
    }

}

[Serializable]
public class MyGifs{
    /// <summary>
    /// Lookups by Name scan this list in order and return the first match.
    /// </summary>
    public List<MyGifManager> allGifs; // cached in session
    public string Key {
        get {
            return "_gif_";
        }
    }
    public string TextureExtention {
        get {
            return ".png";
        }
    }

    public bool Exists (string url)
    {
        foreach (MyGifManager manager in allGifs) {
            if (manager.Name == url) {
                return true;
            }
        }
        // add Persistance exists here as well
        string path = Application.persistentDataPath + "/" + url + Key;
        // Only frame 0 is tested, as MyGifHandler.ExistInPersistantData also does.
        if (File.Exists (path + "0" + TextureExtention)) {
            return true;
        }

        return false;
    }

    public void AddGif (string name, int id, List<UniGif.GifTexture> mygif, int loopcount, int width, int height)
    {
        // The constructor writes the frames to disk before the GIF joins the session list.
        MyGifManager newgif = new MyGifManager (name, id, mygif, loopcount, width, height);
        allGifs.Add( newgif);
    }

    // This method will load it into session after loading it from persistant file, if exists
    public MyGifManager Get (string url)
    {
        foreach (MyGifManager manager in allGifs) {
            if (manager.Name == url) {
                Debug.Log ("called");
                return manager;
            }
        }
        // Load Persistant here, if not failed return null
        string path = Application.persistentDataPath + "/" + url + Key;
        string name = string.Empty;
        int id = -1;
        int loopcount = -1;
        int width = -1;
        int height = -1;
        // Unlike MyGifHandler.SetTextureTo, this reads every frame within a single call. Frames
        // without a file are skipped, and index advances only for frames that are found.
        if (File.Exists (path + ".txt")) {
            string[] txtlines = File.ReadAllLines (path + ".txt");
            int index = 5;
            name = txtlines [0];
            id = int.Parse (txtlines [1]);
            loopcount = int.Parse (txtlines [2]);
            width = int.Parse (txtlines [3]);
            height = int.Parse (txtlines [4]);
            List<UniGif.GifTexture> gifTextures = new List<UniGif.GifTexture> ();
            for (int i = 0; i < txtlines.Length - 5; i++) { // one delay line a frame
                if (File.Exists (path + i + TextureExtention)) {
                    byte[] bytes = File.ReadAllBytes (path + i + TextureExtention);
                    Texture2D texture2D = new Texture2D (width, height);
                    texture2D.LoadImage (bytes);
                    if (txtlines [index] != null) {
                        // byte to string parsing: content[index] 
                        gifTextures.Add (new UniGif.GifTexture (texture2D, float.Parse (txtlines [index])));
                    } else {
                        gifTextures.Add (new UniGif.GifTexture (texture2D, 0f));
                    }
                    index++;
                }
            }
            // The constructor's writes find these files already present and leave them untouched.
            MyGifManager mgm = new MyGifManager (name, id, gifTextures, loopcount, width, height);
            // store it on Session level
            allGifs.Add (mgm);
            return mgm;
        }
        // Returns null when the name is neither in the session list nor has a metadata file.
        return null;
    }
}
