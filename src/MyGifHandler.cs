/*
 * Loads a list of GIF URLs into an in-session cache one at a time and hands out random cached GIFs
 * for display. Start passes a URL list to a coroutine. For each URL, the coroutine skips names
 * already in Gifs, reads the frames from the persistent data folder when they are saved there, and
 * otherwise downloads and decodes the GIF. Two busy flags allow only one disk load and one
 * download at a time, and the loop waits on a busy flag without moving on. Every loaded GIF lands
 * in Gifs.allGifs, which GetRandomGif draws from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

public class MyGifHandler : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the download callback adds to the cache through it, as do other classes.
    /// </summary>
    public static MyGifHandler instance;

    /// <summary>
    /// Busy flag for disk loads. It is set before SaveInListFromPersistantData and cleared when
    /// SetTextureTo finishes or when the metadata file is missing; while it is set, the loop yields
    /// a frame and retries the same URL.
    /// </summary>
    public bool IsLoadingAnyFromPersistance = false;
    /// <summary>
    /// Busy flag for downloads. It is cleared on an empty URL, on a load error, or when the decode
    /// callback runs.
    /// </summary>
    public bool IsLoadingAnyFromOuterSpace = false;

    [Header ("Cached Gifs")]
    public MyGifs Gifs;

    /// <summary>
    /// Image that asked for a GIF while the cache was empty. While the loader loop runs, it keeps
    /// putting random cached GIFs on this image whenever the image is active.
    /// </summary>
    UniGifImage LastGifCalledForDisplay;

    private void Awake ()
    {
        instance = this;
        LastGifCalledForDisplay = null;
        DontDestroyOnLoad (this);
    }

    void Start ()
    {
        LoadNSaveAll (PelderixAdSdk.MelrovikAds.arlistgif);
    }

    public void LoadNSaveAll (List<string> listOfAll)
    {
        StartCoroutine (LoadNSaveAllCoroutine (listOfAll));
    }

    IEnumerator LoadNSaveAllCoroutine (List<string> listOfAll)
    {
        // i is advanced only inside the branches, so a URL whose loader is busy is checked again
        // next frame instead of being skipped.
        for (int i = 0; i < listOfAll.Count;) {
            string url = listOfAll [i];
            // The returned name is the cache key, both in allGifs and in the file names on disk.
            string PackNameOFURL = PelderixAdSdk.MelrovikAds.GetProductName (url);
            // display old 
            if (LastGifCalledForDisplay != null && LastGifCalledForDisplay.gameObject.activeInHierarchy) {
                if (!IsEmpty ()) {
                    LastGifCalledForDisplay.DisplayMyGif (GetRandomGif ());
                }
            }


            if (!ExistInArray (PackNameOFURL)) {
                if (ExistInPersistantData (PackNameOFURL)) {
                    if (IsLoadingAnyFromPersistance) {
                        yield return null;
                    } else {
                        // The flag goes up before the call so that a second disk load cannot
                        // start. i then moves on at once, so the next URL is handled while this
                        // one is still loading.
                        IsLoadingAnyFromPersistance = true;
                        SaveInListFromPersistantData (PackNameOFURL);
                        // Save in list from persitant
                        i++;
                    }
                } else {
                    if (IsLoadingAnyFromOuterSpace) {
                        yield return null;
                    } else {
                        Debug.Log ("get call from outer space");
                        IsLoadingAnyFromOuterSpace = true;
                        GetFromOuterSpace (url);
                        i++;
                    }

                }
            } else {
                i++;
                yield return null;
            }
        }

    }

    bool IsEmpty ()
    {
        if (Gifs.allGifs.Count <= 0)
            return true;

        return false;
    }

    public bool ExistInArray (string PackageName)
    {
        foreach (MyGifManager gif in Gifs.allGifs) {
            if (gif.Name == PackageName) {
                return true;
            }
        }
        return false;
    }

    public bool ExistInPersistantData (string PackageName)
    {
        // Only frame 0 is tested; for name abc the path checked is
        // persistentDataPath/abc_gif_0.png.
        string path = Application.persistentDataPath + "/" + PackageName + Gifs.Key;
        if (File.Exists (path + "0" + Gifs.TextureExtention)) {
            return true;
        }
        return false;
    }

    public bool Exist (string packageName)
    {
        if (ExistInArray (packageName))
            return true;
        if (ExistInPersistantData (packageName))
            return true;
        return false;
    }

    public MyGifManager GetFromArray (string PackageName)
    {
        foreach (MyGifManager gif in Gifs.allGifs) {
            if (gif.Name == PackageName) {
                return gif;
            }
        }
        return null;
    }

    public void SaveInListFromPersistantData (string PackageName)
    {
        if (ExistInPersistantData (PackageName)) {
            
            string path = Application.persistentDataPath + "/" + PackageName + Gifs.Key;
            string name = string.Empty;
            int id = -1;
            int loopcount = -1;
            int width = -1;
            int height = -1;
            if (File.Exists (path + ".txt")) {
                string[] txtlines = File.ReadAllLines (path + ".txt");
                name = txtlines [0];
                id = int.Parse (txtlines [1]);
                loopcount = int.Parse (txtlines [2]);
                width = int.Parse (txtlines [3]);
                height = int.Parse (txtlines [4]);

                StartCoroutine (SetTextureTo (path, name, id, loopcount, width, height, txtlines));
                
            } else {
                IsLoadingAnyFromPersistance = false;
            }
        }
    }

    IEnumerator SetTextureTo (string FullPath, string name, int id, int loopCount, int width, int height, string[] content)
    {
        List<UniGif.GifTexture> mygif = new List<UniGif.GifTexture> ();
        int delay_i = 5;
        // A metadata file of 8 lines gives frames 0 to 2. Yielding once per frame spreads the file
        // reads and texture decoding across several frames.
        for (int i = 0; i < content.Length - 5; i++) { // one delay line a frame
            if (File.Exists (FullPath + i + Gifs.TextureExtention)) {
                byte[] bytes = File.ReadAllBytes (FullPath + i + Gifs.TextureExtention);
                Texture2D texture2D = new Texture2D (width, height);
                texture2D.LoadImage (bytes);
                if (content [delay_i] != null) {
                    // byte to string parsing: content[index] 
                    mygif.Add (new UniGif.GifTexture (texture2D, float.Parse (content [delay_i])));
                } else {
                    mygif.Add (new UniGif.GifTexture (texture2D, 0f));
                }
                delay_i++;
            }
            yield return null;
        }
        // The constructor also writes frames and metadata, but it skips files already on disk.
        MyGifManager mgm_ = new MyGifManager (name, id, mygif, loopCount, width, height);
        Gifs.allGifs.Add (mgm_);
        IsLoadingAnyFromPersistance = false;
    }

    public void GetFromOuterSpace (string uRL)
    {
        StartCoroutine (GetGifFromUrlCoroutine (uRL));
    }

    public IEnumerator GetGifFromUrlCoroutine (string url)
    {
        if (string.IsNullOrEmpty (url)) {
            Debug.LogError ("URL is nothing.");
            IsLoadingAnyFromOuterSpace = false;
            yield break;
        }
            

        string path = "";
        // URLs starting with http are fetched as they are; anything else is read as a path under
        // StreamingAssets.
        if (url.StartsWith ("http")) {
            path = url;
        } else {
            path = System.IO.Path.Combine (Application.streamingAssetsPath, url);
        }

        using (WWW www = new WWW (path)) {
            yield return www;

            if (!string.IsNullOrEmpty (www.error)) {
                Debug.LogError ("File load error.\n" + www.error);
                IsLoadingAnyFromOuterSpace = false;
                yield break;
            }

            // The callback stores the frames under the same name GetProductName gives this URL,
            // with id 0. It clears the busy flag whether or not decoding succeeded.
            yield return StartCoroutine (
                UniGif.GetTextureListCoroutine (
                    www.bytes,
                    (gifTexList, loopCount, width, height) => {
                        
                        if (gifTexList != null) {
                            instance.Gifs.AddGif (PelderixAdSdk.MelrovikAds.GetProductName (url), 0, gifTexList, gifTexList.Count, width, height);
                        }
                        IsLoadingAnyFromOuterSpace = false;
                        if (gifTexList == null) {
                            Debug.LogError ("Gif texture get error.");
                        }
                    }, FilterMode.Point, TextureWrapMode.Clamp, false)
            );
        }

    }

    public MyGifManager GetRandomGif ()
    {
        // Integer Random.Range excludes the max, so 3 GIFs give rand 0 to 2; with none, rand is 0
        // and null is returned.
        int rand = Random.Range (0, Gifs.allGifs.Count);
        if (Gifs.allGifs.Count > 0)
            return Gifs.allGifs [rand];
        else
            return null; 
    }

    public MyGifManager GetRandomGif (UniGifImage uniGifCalled)
    {
        int rand = Random.Range (0, Gifs.allGifs.Count);
        if (Gifs.allGifs.Count > 0)
            return Gifs.allGifs [rand];
        else {
            // Remembering the caller lets the loader loop show a GIF on it once one is cached.
            LastGifCalledForDisplay = uniGifCalled;
            return null; 
        }
    }

}
