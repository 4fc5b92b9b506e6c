/*
 * Checks RatePopUp's prompt counting through MobileNativeRateUs. With LaterTime 3 the dialog opens
 * on every third call until an answer stops or restarts the count, and never opens without an app
 * URL.
 */
using UnityEngine;
using Xunit;

public class RatePopUpTests
{
	static RatePopUp PopUp(string url = "market://details?id=test")
	{
		World.Reset();
		RatePopUp popUp = new GameObject("RatePopUp").AddComponent<RatePopUp>();
		popUp.LaterTime = 3;
		popUp.AndroidAppUrl = url;
		// One engine step starts the component before the test calls it.
		Engine.Step();
		return popUp;
	}

	[Fact]
	public void Count_mode_prompts_on_the_LaterTime_th_call_and_rated_stops_it()
	{
		RatePopUp popUp = PopUp();
		popUp.CraeteRateUsPopUp();
		popUp.CraeteRateUsPopUp();
		Assert.Equal(0, MobileNativeRateUs.OpenCount);
		popUp.CraeteRateUsPopUp();
		Assert.Equal(1, MobileNativeRateUs.OpenCount);

		// After RATED, OpenCount stays 0 however often the method is called.
		MobileNativeRateUs.Answer(MNDialogResult.RATED);
		for (int i = 0; i < 5; i++) popUp.CraeteRateUsPopUp();
		Assert.Equal(0, MobileNativeRateUs.OpenCount);
	}

	[Fact]
	public void Declined_stops_for_good_and_remind_restarts_the_count()
	{
		RatePopUp popUp = PopUp();
		for (int i = 0; i < 3; i++) popUp.CraeteRateUsPopUp();
		// REMIND starts the count over, so the third call after it prompts again.
		MobileNativeRateUs.Answer(MNDialogResult.REMIND);
		popUp.CraeteRateUsPopUp();
		popUp.CraeteRateUsPopUp();
		Assert.Equal(0, MobileNativeRateUs.OpenCount);
		popUp.CraeteRateUsPopUp();
		Assert.Equal(1, MobileNativeRateUs.OpenCount);

		MobileNativeRateUs.Answer(MNDialogResult.DECLINED);
		for (int i = 0; i < 5; i++) popUp.CraeteRateUsPopUp();
		Assert.Equal(0, MobileNativeRateUs.OpenCount);
	}

	[Fact]
	public void No_url_no_prompt()
	{
		RatePopUp popUp = PopUp(string.Empty);
		for (int i = 0; i < 5; i++) popUp.CraeteRateUsPopUp();
		Assert.Equal(0, MobileNativeRateUs.OpenCount);
	}
}
