/*
 * Decides whether the rate-the-game popup may appear and handles its buttons. The state is kept in
 * preferences: first-check date, last-show date, a first-launch flag, a never-show flag and a
 * rated flag. ConfigRate must be called before Show, which shows the popup only when IsCanShow
 * allows it and otherwise deactivates the object. Reading IsCanShow writes preferences: it can
 * record the first-check date, clear the first-launch flag and refresh the last-show date. Rating
 * with at least 4 stars opens the store page, and fewer stars opens a mail popup instead.
 */
using System;
using UnityEngine;


public class RateManager : BaseUIManager
{
	public UILabel rateContent;
	
	private bool IsNeverRate
	{
		get
		{
			return PrefManager.GetInt(PrefKey.RateNeverShow, 0) == 1;
		}
	}

	private bool IsRated
	{
		get
		{
			return PrefManager.GetInt(PrefKey.RateClicked, 0) == 1;
		}
	}

    private long minDayUntilNextPrompInMilisecond;

    private long minDayToPrompInMilisecond;

    private bool configed = false;

    private string packageName;

	public StarManager startManager;

    /// <summary>
    /// Only the first call takes effect, and later calls return the same instance unchanged. Null
    /// or empty content keeps the label's existing text.
    /// </summary>
    public RateManager ConfigRate
        (float minDayToPrompRate
        , float minDayUntilNextPromp
        , string packageName
        , string content)
    {
        if (!configed)
        {	
            configed = true;
            this.packageName = packageName;
			if(!String.IsNullOrEmpty(content))
			{
				rateContent.text = content;
			}
            // The cast applies to the float before multiplying, so fractional days are truncated.
            // For example, 2.7 becomes 2 days in milliseconds.
            minDayToPrompInMilisecond = (long) minDayToPrompRate * DateUtils.DayInMiliSeconds;
            minDayUntilNextPrompInMilisecond = (long)minDayUntilNextPromp * DateUtils.DayInMiliSeconds;
        }
        return this;
    }

    public override void Show(Action callbackWhenFinish)
    {
        if (!configed)
        {
            Debug.LogError("ConfigRate is not configed!");
        }
        else if (IsCanShow)
        {
			base.Show(callbackWhenFinish);
        } else 
		{	
			// When the popup may not show, the object is deactivated instead.
			gameObject.SetActive(false);
		}
    }

    public bool IsCanShow
    {
        get 
		{
            // TimePassed is read first and has side effects. The flag checks only run when it
            // returns true.
            if (TimePassed && !IsRated && !IsNeverRate)
            {
                return true;
            }
            return false;
        }
    }

    public void OnRateClick()
    {
		SoundManager.Instance.playSfx("click");
		base.Hide(delegate
		      {
					PrefManager.SetInt(PrefKey.RateClicked, 1);
					// 4 or more stars sends the player to the store page. Fewer stars opens the
					// mail popup, which dispatches RateNow when it finishes.
					if(startManager.MaxStar >= 4)
					{
						Application.OpenURL("market://details?id=" + packageName);
						DispatchTweenForButtonFinishEvent(ButtonName.RateNow);
					}
					else
					{
						SendMailPopup sendMail = Utils.FindOrLoadResource<SendMailPopup>("SendMailPopup");
						sendMail.RegisterTweenForButtonFinish(delegate(ButtonName name) 
						                                      	{
																	DispatchTweenForButtonFinishEvent(ButtonName.RateNow);
						                                      	});
						sendMail.ShowPopup(startManager.MaxStar);
					}
		       });
    }

    public void OnRemindLaterClick()
    {
		SoundManager.Instance.playSfx("click");
        // Recording the time here makes the next prompt wait minDayUntilNextPromp days.
        PrefManager.SetDate(PrefKey.RateLastShow, DateTime.UtcNow);
   		base.Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.RateLater);});
    }

    public void OnNoClick()
    {
		SoundManager.Instance.playSfx("click");
        // Sets the flag that makes IsCanShow return false from now on.
        PrefManager.SetInt(PrefKey.RateNeverShow, 1);
		base.Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.No);});
    }

    private bool TimePassed
	{
        get
		{
			// On the very first check, the current time is stored as the start date. With a
			// non-zero minimum delay, that first check never allows showing.
			if(IsFirtCheck)
			{
                if (minDayToPrompInMilisecond != 0)
				{
                    return false;
                }
			}

            // The first prompt only needs the minimum delay to have passed, and it clears the
            // first-launch flag. Later prompts also need the gap since the last show.
            if (MinDayPrompPassed)
			{
                if (IsFirtLauch)
				{
					PrefManager.SetInt(PrefKey.RateFistLaunch, 0);
                    return true;
                }
                if (MinDayUtilNextPrompPassed)
				{
                    return true;
                }
            }
            return false;
        }
    }

    private bool IsFirtLauch
    {
        get { return PrefManager.GetInt(PrefKey.RateFistLaunch ,1) == 1; }
    }

    private bool MinDayUtilNextPrompPassed
	{
        get
		{
			// With a 2-day gap and a last show on day 5, this returns true from just after day 7
			// and resets the last-show date to now.
			if(DateUtils.DateTimeToMillis(PrefManager.GetDate(PrefKey.RateLastShow)) + 
			   minDayUntilNextPrompInMilisecond < DateUtils.CurrentTimeMilliseconds)
			{
				PrefManager.SetDate(PrefKey.RateLastShow, DateTime.UtcNow);
				return true;
			}
			return false;
        }
    }

    private bool MinDayPrompPassed
    {
        get
        {
        	if(DateUtils.DateTimeToMillis(PrefManager.GetDate(PrefKey.RateFirstCheck)) + 
                minDayToPrompInMilisecond > DateUtils.CurrentTimeMilliseconds)
			{
                return false;
			}
			return true;
        }
    }

    private bool IsFirtCheck
    {
        get
		{
            // The first check is detected by the stored date equalling DateUtils.Jan1St1970. That
            // date is then replaced with the current time.
            if (PrefManager.GetDate(PrefKey.RateFirstCheck) == DateUtils.Jan1St1970)
			{
                PrefManager.SetDate(PrefKey.RateFirstCheck, DateTime.UtcNow);
                return true;
            }
            return false;
        }
    }

    public static DateTime FirtDayRateCheck
    {
        get { return PrefManager.GetDate(PrefKey.RateFirstCheck); }
    }

    public static int FirtRateLaunch
    {
        get { return PrefManager.GetInt(PrefKey.RateFistLaunch, 1); }
    }

    public static DateTime DateLastShow
    {
        get { return PrefManager.GetDate(PrefKey.RateLastShow); }
    }

    /// <summary>
    /// Clears all PlayerPrefs except the rating state and the three mute flags. Those values are
    /// read before DeleteAll and written back afterwards.
    /// </summary>
    public static void ResetPrefrence()
    {
        DateTime firstCheck = FirtDayRateCheck;
        DateTime lastShow = DateLastShow;
        int firstLauch = FirtRateLaunch;
        int neverShow = PrefManager.GetInt(PrefKey.RateNeverShow, 0);
        int rated = PrefManager.GetInt(PrefKey.RateClicked, 0);

        int mute_sound = PlayerPrefs.GetInt("mute_sound", 0);
        int mute_music = PlayerPrefs.GetInt("mute_music", 0);
        int mute_all = PlayerPrefs.GetInt("mute_all", 0);

        PlayerPrefs.DeleteAll();

        PrefManager.SetDate(PrefKey.RateFirstCheck, firstCheck);
        PrefManager.SetDate(PrefKey.RateLastShow, lastShow);
        PrefManager.SetInt(PrefKey.RateFistLaunch, firstLauch);
        PrefManager.SetInt(PrefKey.RateNeverShow, neverShow);
        PrefManager.SetInt(PrefKey.RateClicked, rated);
		
        PlayerPrefs.SetInt("mute_sound", mute_sound);
        PlayerPrefs.SetInt("mute_music", mute_music);
        PlayerPrefs.SetInt("mute_all", mute_all);
    }
}
