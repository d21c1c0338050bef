/*
 * Checks the GIF path end to end through Play: a run starts with GIF names, the test writes the
 * files into the temporary assets folder that Play.Start set as streamingAssetsPath, and frames
 * are stepped so the loads can finish. The first test restarts with keepData to see promo load
 * without its source file, the second drives the display button, and the third feeds failing names
 * to check each logged message and that a later good name still loads.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GifTests
{
    // A 2 x 2 GIF of two frames, 0.1 s and 0.2 s, with a NETSCAPE2.0 loop block.
    static readonly byte[] Gif = Convert.FromHexString("47494638396102000200800000000000ffffff21ff0b4e45545343415045322e30030100000021f904000a0000002c000000000200020000020404c310050021f90400140000002c00000000020002000002040c413005003b");

    /// <summary>
    /// Call after Play.Start, since a Start without keepData replaces Play.Assets with a new
    /// temporary folder.
    /// </summary>
    static void Asset(string name, byte[] bytes)
    {
        File.WriteAllBytes(Path.Combine(Play.Assets, name), bytes);
    }

    [Fact]
    public void Gif_is_downloaded_decoded_and_cached_then_loaded_from_the_cache()
    {
        Play.Start(false, "promo.gif");
        Asset("promo.gif", Gif);
        Assert.Contains("get call from outer space", Play.Do("frames 3"));
        MyGifManager gif = MyGifHandler.instance.Gifs.Get("promo");
        Assert.Equal(2, gif.MyGif.Count);
        Assert.Equal(0.2f, gif.MyGif[1].m_delaySec, 3);
        Assert.True(File.Exists(Path.Combine(Play.Data, "promo_gif_1.png")));
        Assert.True(File.Exists(Path.Combine(Play.Data, "promo_gif_.txt")));
        // The restart with no names below checks that this extra entry is kept in the cache too.
        MyGifHandler.instance.Gifs.AddGif("endless", 0, gif.MyGif, 0, 2, 2); // a GIF that loops forever

        // With the source deleted and keepData set, promo must come from the files in Play.Data,
        // and the absent message shows no fresh download.
        File.Delete(Path.Combine(Play.Assets, "promo.gif"));
        Play.Start(true, "promo.gif");
        Assert.DoesNotContain("outer space", Play.Do("frames 5"));
        gif = MyGifHandler.instance.GetFromArray("promo");
        Assert.Equal(2, gif.MyGif[0].m_texture2d.width);
        Assert.Equal(0.1f, gif.MyGif[0].m_delaySec, 3);

        Play.Start(true);
        Assert.True(MyGifHandler.instance.Gifs.Exists("promo"));
        Assert.False(MyGifHandler.instance.Gifs.Exists("other"));
        Assert.Equal(2, MyGifHandler.instance.Gifs.Get("promo").MyGif.Count);
        Assert.Equal(2, MyGifHandler.instance.Gifs.Get("endless").MyGif.Count);
    }

    [Fact]
    public void Display_button_shows_the_first_gif_to_load_then_a_random_cached_one()
    {
        Play.Start(false, "a.gif", "b.gif");
        Asset("a.gif", Gif);
        Asset("b.gif", Gif);
        RawImage image = Play.Get<RawImage>("Gif_Image");
        // The click comes before any frame, so nothing has loaded yet and the image stays empty.
        Play.Do("click OnClickDisplayButton");
        Assert.Null(image.texture);
        Play.Do("frames 3");
        Assert.Same(MyGifHandler.instance.GetFromArray("a").MyGif[0].m_texture2d, image.texture);
        Play.Do("frames 5");
        Assert.Same(MyGifHandler.instance.GetFromArray("a").MyGif[1].m_texture2d, image.texture);
        // Clearing the texture lets the next click prove that it sets one from the GIFs already
        // loaded.
        image.texture = null;
        Play.Do("click OnClickDisplayButton");
        Assert.NotNull(image.texture);
        // Reflection clears the private m_uniGifImage field to check that a click with no image
        // target logs no error.
        typeof(UniGifTest).GetField("m_uniGifImage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Play.Get<UniGifTest>("Gif_Button"), null);
        Assert.DoesNotContain("Error", Play.Do("click OnClickDisplayButton"));
    }

    [Fact]
    public void Gif_urls_that_fail_are_logged_and_the_next_one_still_loads()
    {
        // An empty name, a missing file, a file that is not a GIF and a good one, in that order.
        Play.Start(false, "", "missing.gif", "text.gif", "good.gif");
        Asset("text.gif", new byte[] { 1, 2, 3 });
        Asset("good.gif", Gif);
        string log = Play.Do("frames 10");
        Assert.Contains("URL is nothing.", log);
        Assert.Contains("File load error.", log);
        Assert.Contains("Gif texture get error.", log);
        Assert.True(MyGifHandler.instance.Exist("good"));
        Assert.False(MyGifHandler.instance.Exist("text"));
    }
}
