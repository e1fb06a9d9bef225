using UnityEngine;

/// <summary>
/// The platform services component on Master's object: store, ads, analytics, achievements, web links
/// and the tamper check. It hands on to Binding and PriritecBillingWrapping.
/// </summary>
public class bil : MonoBehaviour, PriritecBillingCallbacks
{
	public int stat;
	public int pay;
	public string err;
	public int web_r;
	int payErr;
	int payIdx;

	// The tamper check: set until setClack finds a device it can vouch for.
	private bool clack = true;

	/// <summary>
	/// Only an iPhone or Android device without signs of a jailbreak or root, running with its save
	/// pass, passes; anything else, this machine included, counts as tampered. What was found is held
	/// in Master.m_stPass_ex (empty when nothing was).
	/// </summary>
	public virtual void setClack()
	{
		Master m = GetComponent<Master>();
		string[] signs = { "/Applications/Cydia.app", "/private/var/lib/apt", "/bin/bash", "/usr/sbin/sshd", "/system/xbin/su", "/system/bin/su", "/sbin/su", "/system/app/Superuser.apk" };
		m.m_stPass_ex = (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) ? string.Empty : Application.platform.ToString();
		foreach (string f in signs)
			if (System.IO.File.Exists(f) || System.IO.Directory.Exists(f)) m.m_stPass_ex = f;
		if (string.IsNullOrEmpty(m.m_stPass_st)) m.m_stPass_ex = "no pass";
		clack = m.m_stPass_ex.Length > 0;
	}
	public virtual bool isClack() { return clack; }
	public virtual void ga_ad(bool f) { Binding.ga_ad(f); }
	/// <summary>
	/// web_r: 0 opened, &gt;0 failed (off the iPhone nothing opens).
	/// </summary>
	public virtual void jumpWeb(string url) { web_r = -1; web_r = Binding.site(url); }
	public virtual void Adv_View_On() { Binding.adv_on(string.Empty); }
	public virtual void Adv_View_Off() { Binding.adv_off(string.Empty); }

	public virtual int getPayErr() { return payErr; }
	// Off the iPhone there is no store: the request fails at once with code 1.
	public virtual void purchase(int n)
	{
		stat = pay = payErr = 0;
		payIdx = n;
		if (Application.platform != RuntimePlatform.IPhonePlayer) { payErr = 1; err = "NO STORE"; stat = -1; }
		else if (n < 0) PriritecBillingWrapping.requestRestore();
		else PriritecBillingWrapping.Key(n);
	}
	public virtual void getItem()
	{
		stat = payErr = 0;
		if (Application.platform != RuntimePlatform.IPhonePlayer) { payErr = 1; stat = -1; }
		else PriritecBillingWrapping.requestBilling();
	}
	public virtual void otoiawase() { jumpWeb("http://www.publisher.example/app_pp/contact.html"); }
	public virtual void show_acst() { jumpWeb("http://www.publisher.example/app_pp/legal.html"); }
	public virtual void Achievements_in()
	{
		Master m = GetComponent<Master>();
		m.ga_sign = Binding.AchievementSignInIdx() != 0;
		if (m.ga_sign) m.adj_ga_ul();
		else m.adj_ga_us();
	}
	public virtual void Achievements_out() { GetComponent<Master>().ga_sign = false; }
	public virtual void Achievements_list() { Binding.showAchievement(); }
	public virtual void Achievements_unlock(string id) { Binding.setAchievement(id); }

	// The store's answers. The ones with a message answer purchase(), the others getItem().
	public virtual void onBillingFinished(string message) { if (stat == 0) stat = 1; }
	public virtual void onBillingSuccess(string message)
	{
		pay = (payIdx >= 0) ? GetComponent<Master>().PayPointList[payIdx] : 0;
		stat = 1;
	}
	// The number a message starts with is the store's error code.
	public virtual void onBillingFailed(string message)
	{
		err = message;
		int.TryParse(System.Text.RegularExpressions.Regex.Match(message ?? "", "^[0-9]+").Value, out payErr);
		payErr &= 0xff;
		stat = -1;
	}
	public virtual void onFailed() { payErr = 2; stat = -1; }
	public virtual void onFinished() { if (stat == 0) stat = 1; }
	public virtual void onSuccess() { stat = 1; }
}
