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

	public virtual void setClack() { throw new System.NotImplementedException("#4"); }
	public virtual bool isClack() { throw new System.NotImplementedException("#4"); }
	public virtual void ga_ad(bool f) { throw new System.NotImplementedException("#4"); }
	public virtual void jumpWeb(string url) { throw new System.NotImplementedException("#4"); }
	public virtual void Adv_View_On() { throw new System.NotImplementedException("#4"); }
	public virtual void Adv_View_Off() { throw new System.NotImplementedException("#4"); }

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
	// A numeric message is the store's error code.
	public virtual void onBillingFailed(string message)
	{
		err = message;
		int.TryParse(message, out payErr);
		payErr &= 0xff;
		stat = -1;
	}
	public virtual void onFailed() { payErr = 2; stat = -1; }
	public virtual void onFinished() { if (stat == 0) stat = 1; }
	public virtual void onSuccess() { stat = 1; }
}
