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

	public virtual void setClack() { throw new System.NotImplementedException("#4"); }
	public virtual bool isClack() { throw new System.NotImplementedException("#4"); }
	public virtual void ga_ad(bool f) { throw new System.NotImplementedException("#4"); }
	public virtual void jumpWeb(string url) { throw new System.NotImplementedException("#4"); }
	public virtual void Adv_View_On() { throw new System.NotImplementedException("#4"); }
	public virtual void Adv_View_Off() { throw new System.NotImplementedException("#4"); }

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
