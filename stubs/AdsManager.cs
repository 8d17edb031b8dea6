// Stand-in for the ad network, analytics, leaderboard, app-store rating and link services the
// game calls through AdsManager. Nothing is shown or sent: each call prints what was asked and
// calls back at once. Nothing is paid for: HasRemoveAd() answers false.
using System;

public class AdsManager
{
    public const string START_GAME = "start_game";
    public const string GAME_WIN = "game_win";
    public const string GAME_LOSS = "game_loss";
    public const string DANGER_LOSE = "danger_lose";
    public const string LOSE_LAST_BLOCK = "lose_last_block";
    public const string PROMOTION_VIDEO = "promotion_video";

    public static AdsManager Instance = new AdsManager();

    /// <summary>Whether a rewarded video is ready, and whether the player watches it to the
    /// end; a test may set either.</summary>
    public bool rewardedVideoReady = true;
    public bool rewardedVideoWatched = true;

    static void Print(string text)
    {
        Console.WriteLine("[ads] " + text);
    }

    public void UmEvent(string name, string value)
    {
        Print("event " + name + " " + value);
    }

    public void UploadScore(int board, int score)
    {
        Print("score " + score + " uploaded to leaderboard " + board);
    }

    public void ShowBanner()
    {
        Print("banner shown");
    }

    public void HideBanner()
    {
        Print("banner hidden");
    }

    public bool HasRemoveAd()
    {
        return false;
    }

    public void ShowInterstitial(Action<bool> done)
    {
        Print("interstitial");
        if (done != null) done(true);
    }

    public void ShowFailInterstitial(Action<bool> done)
    {
        Print("fail interstitial");
        if (done != null) done(true);
    }

    public bool IsReadyRewardedVideo()
    {
        return this.rewardedVideoReady;
    }

    public void ShowRewardedVideo(Action<bool> done)
    {
        Print("rewarded video " + (this.rewardedVideoWatched ? "watched" : "skipped"));
        if (done != null) done(this.rewardedVideoWatched);
    }

    public void ShowLeaderboard()
    {
        Print("leaderboard");
    }

    public void Rate()
    {
        Print("rate the game");
    }

    public void ShowAppRate()
    {
        Print("app rating asked");
    }

    public void OpenFacebook()
    {
        Print("open facebook page");
    }

    public void OpenApplication(string id, string bundle)
    {
        Print("open application " + id + " " + bundle);
    }
}
