/*
 * Button handler that shows a random cached GIF on its image. If the cache is empty, the handler
 * remembers the image so its loader loop can fill it later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UniGifTest : MonoBehaviour
{
    [SerializeField]
    private InputField m_inputField;
    [SerializeField]
    private UniGifImage m_uniGifImage;

    public List<string> AllUrls = new List<string> ();
    public void OnClickDisplayButton()
    {
        if (m_uniGifImage == null)
        {
            return;
        }

        MyGifManager GIF = MyGifHandler.instance.GetRandomGif (m_uniGifImage);

        if (GIF != null)
        {
            m_uniGifImage.DisplayMyGif(GIF);
        }
    }
}
