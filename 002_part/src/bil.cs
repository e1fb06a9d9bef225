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

	public virtual int getPayErr() { throw new System.NotImplementedException("#9"); }
	public virtual void purchase(int n) { throw new System.NotImplementedException("#9"); }
	public virtual void getItem() { throw new System.NotImplementedException("#9"); }
	public virtual void otoiawase() { throw new System.NotImplementedException("#9"); }
	public virtual void show_acst() { throw new System.NotImplementedException("#9"); }
	public virtual void Achievements_in() { throw new System.NotImplementedException("#9"); }
	public virtual void Achievements_out() { throw new System.NotImplementedException("#9"); }
	public virtual void Achievements_list() { throw new System.NotImplementedException("#9"); }
	public virtual void Achievements_unlock(string id) { throw new System.NotImplementedException("#9"); }

	public virtual void onBillingFinished(string message) { throw new System.NotImplementedException("#9"); }
	public virtual void onBillingSuccess(string message) { throw new System.NotImplementedException("#9"); }
	public virtual void onBillingFailed(string message) { throw new System.NotImplementedException("#9"); }
	public virtual void onFailed() { throw new System.NotImplementedException("#9"); }
	public virtual void onFinished() { throw new System.NotImplementedException("#9"); }
	public virtual void onSuccess() { throw new System.NotImplementedException("#9"); }
}
