/*
 * Drives the menu scenes by sending commands such as click, load, frames and reward to the host
 * one at a time, then reads UI text, live objects, the active scene and PlayerPrefs. Each test
 * starts a fresh run with new PlayerPrefs, so coins and purchases begin at zero. The shop
 * assertions pin down the vehicle order, the wrap-around at both ends, each price and what one
 * reward pays, so a change to those values shows up here first.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Name_entry_keeps_the_name_for_the_vehicle_shop()
    {
        Play.Start();
        // A frame is stepped after the click so the scene that follows has run before the checks.
        Play.Do("click GetInput Ahmed", "frames 1");
        Assert.Equal("Vehicle_Selection_Scene", Play.Scene);
        Assert.Equal("Ahmed", Play.Text("Player_Name_Text"));
        // The reference is taken before the click; a C# local never turns null by itself, so the
        // check uses == null rather than Assert.Null.
        GameObject shop = Play.Obj("Vehicle_Shop");
        Play.Do("click VehicleSelection");
        // The scene name is unchanged but the earlier shop no longer counts as live, so the click
        // loaded the scene again.
        Assert.Equal("Vehicle_Selection_Scene", Play.Scene);
        Assert.True(shop == null);
    }

    [Fact]
    public void Mode_selection_plays_menu_music_and_loads_each_mode()
    {
        Play.Start();
        Play.Do("load Mode_Selection_Scene", "frames 1");
        Assert.True(Play.Get<AudioScript>("Script_Holder").Music_Source.isPlaying);
        // Level mode is saved as 1 and free mode as 2; reloading Mode_Selection_Scene before each
        // click puts the next button back in reach.
        Play.Do("click Level_Mode_Pressed");
        Assert.Equal(1, PlayerPrefs.GetInt("Level_Mode"));
        Assert.Equal("Level_Selection_Scene", Play.Scene);
        Play.Do("load Mode_Selection_Scene", "click Free_Mode_Pressed");
        Assert.Equal(2, PlayerPrefs.GetInt("Level_Mode"));
        Assert.Equal("Free_Mode_Selection", Play.Scene);
        Play.Do("load Mode_Selection_Scene", "click Back_Button_Pressed");
        Assert.Equal("Main_Menu_Scene", Play.Scene);
    }

    [Fact]
    public void Shop_browses_both_ways_with_wrap_around_showing_price_and_ownership()
    {
        Play.Start();
        // Left from the first vehicle wraps to index 2, which costs 3000 and is locked, so buy
        // shows instead of select.
        Play.Do("load Vehicle_Selection_Scene", "click Left_Button_Pressed");
        Assert.NotNull(Play.Obj("Vehicle_2"));
        Assert.Null(Play.Obj("Vehicle_0"));
        Assert.Equal("3000", Play.Text("Price_Text"));
        Assert.NotNull(Play.Obj("Lock"));
        Assert.NotNull(Play.Obj("Buy_Button"));
        Assert.Null(Play.Obj("Select_Button"));
        // Right from index 2 wraps to 0, owned from the start, and browsing alone leaves
        // Selected_Gun at 0.
        Play.Do("click Right_Button_Pressed");
        Assert.NotNull(Play.Obj("Vehicle_0"));
        Assert.NotNull(Play.Obj("Select_Button"));
        Assert.Null(Play.Obj("Lock"));
        Assert.Equal(0, PlayerPrefs.GetInt("Selected_Gun"));
    }

    [Fact]
    public void Shop_refuses_a_purchase_without_coins_and_makes_two_once_rewarded()
    {
        Play.Start();
        // Vehicle 1 costs more than the zero coins of a fresh run, so only the not-enough-money
        // popup shows.
        Play.Do("load Vehicle_Selection_Scene", "click Right_Button_Pressed", "click Buy_Button_Pressed");
        Assert.NotNull(Play.Obj("Not_Enough_Money"));
        Assert.Null(Play.Obj("Are_You_Sure"));
        // Within 150 frames the popup hides itself again.
        Play.Do("frames 150");
        Assert.Null(Play.Obj("Not_Enough_Money"));
        // Five rewards make 5000 coins, so one reward is worth 1000 here.
        Play.Do("reward", "reward", "reward", "reward", "reward", "click Buy_Button_Pressed");
        Assert.Equal("5000", Play.Text("Total_Earning_Text"));
        Assert.NotNull(Play.Obj("Are_You_Sure"));
        Play.Do("click No_Button_Pressed");
        Assert.Null(Play.Obj("Are_You_Sure"));
        Assert.Equal(5000, PlayerPrefs.GetInt("Total_Earning"));
        // Buying vehicle 1 takes 5000 down to 3500, so it costs 1500, and stores car_Buyed1 as 1.
        Play.Do("click Buy_Button_Pressed", "click Yes_Pressed");
        Assert.Equal(1, PlayerPrefs.GetInt("car_Buyed1"));
        Assert.Equal("3500", Play.Text("Total_Earning_Text"));
        Assert.NotNull(Play.Obj("Select_Button"));
        Play.Do("click Right_Button_Pressed");
        Assert.NotNull(Play.Obj("Buy_Button"));
        // Vehicle 2 costs 3000: 3500 - 3000 leaves 500.
        Play.Do("click Buy_Button_Pressed", "click Yes_Pressed");
        Assert.Equal(1, PlayerPrefs.GetInt("car_Buyed2"));
        Assert.Equal(500, PlayerPrefs.GetInt("Total_Earning"));
        // One reward makes 1500; left goes back to vehicle 1, already bought, so buy asks nothing
        // and charges nothing.
        Play.Do("reward", "click Left_Button_Pressed", "click Buy_Button_Pressed");
        Assert.Null(Play.Obj("Are_You_Sure"));
        Assert.Equal(1500, PlayerPrefs.GetInt("Total_Earning"));
    }

    [Fact]
    public void Shop_saves_settings_on_pause_and_quit_and_its_buttons_click_and_load()
    {
        Play.Start();
        // Quitting saves both keys; after DeleteAll, pausing must write them again by itself.
        Play.Do("load Vehicle_Selection_Scene", "quit");
        Assert.True(PlayerPrefs.HasKey("Quality_Integer") && PlayerPrefs.HasKey("Sound_Value"));
        PlayerPrefs.DeleteAll();
        Play.Do("pause");
        Assert.True(PlayerPrefs.HasKey("Quality_Integer") && PlayerPrefs.HasKey("Sound_Value"));
        AudioSource click = Play.Get<AudioScript>("Script_Holder").Click_Source;
        // Right from vehicle 0 reaches 1; select plays the click sound, saves 1 as Selected_Gun
        // and moves on to level selection.
        Play.Do("click Right_Button_Pressed", "click Select_Button_Pressed");
        Assert.True(click.isPlaying);
        Assert.Equal("Level_Selection_Scene", Play.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("Selected_Gun"));
        // The shop's back button goes to MainMenu, while mode selection's goes to Main_Menu_Scene.
        Play.Do("load Vehicle_Selection_Scene", "click Back_Button_Pressed");
        Assert.Equal("MainMenu", Play.Scene);
    }

    [Fact]
    public void Free_mode_restores_normal_time_and_plays_menu_music()
    {
        Play.Start();
        // Time is stopped first so the check can see the scene set it back to 1 on its first
        // frame.
        Time.timeScale = 0;
        Play.Do("load Free_Mode_Selection", "frames 1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Play.Get<AudioScript>("Script_Holder").Music_Source.isPlaying);
    }

    [Fact]
    public void Privacy_button_opens_the_policy_and_its_close_button_closes_it()
    {
        Play.Start();
        // Opening swaps the privacy button for the policy and its close button; closing swaps them
        // back.
        Play.Do("click OnPrivacyButtonClicked");
        Assert.NotNull(Play.Obj("Privacy_Policy"));
        Assert.NotNull(Play.Obj("Close_Button"));
        Assert.Null(Play.Obj("Privacy_Button"));
        Play.Do("click OnExitButtonClicked");
        Assert.Null(Play.Obj("Privacy_Policy"));
        Assert.NotNull(Play.Obj("Privacy_Button"));
    }

    [Fact]
    public void Story_text_button_starts_the_race()
    {
        Play.Start();
        // The movetovehicleselection handler loads the race scene main(Mobile).
        Play.Do("load Level_Selection_Scene", "click movetovehicleselection");
        Assert.Equal("main(Mobile)", Play.Scene);
    }
}
