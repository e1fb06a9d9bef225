/*
 * Static wrappers around native billing and point functions, linked through
 * DllImport("__Internal"). Each public method runs its extern only when Application.platform is
 * IPhonePlayer. Otherwise the call does nothing, and getPoint returns 0. Point values pass
 * straight through as ints, and the class holds no state of its own.
 */
using System.Runtime.InteropServices;
using UnityEngine;


public class PriritecBillingWrapping
{
	[DllImport("__Internal")]
	private static extern void _requestBilling();
	[DllImport("__Internal")]
	private static extern void _requestBillingSkus(string billingItemsString);
	[DllImport("__Internal")]
	private static extern void _requestRestore();

	[DllImport("__Internal")]
	private static extern int _getPoint();
	[DllImport("__Internal")]
	private static extern void _usePoint(int p);
	[DllImport("__Internal")]
	private static extern void _appendPoint(int p);
	[DllImport("__Internal")]
	private static extern void _Key(int c);

	public static void requestBilling()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_requestBilling();
		}
	}

	/// <summary>
	/// Joins the item ids into one comma-separated string for the native call, so {"a","b"} becomes
	/// "a,b" and an empty array becomes "". The join runs only on iPhone, so a null array throws
	/// there but is ignored elsewhere.
	/// </summary>
	public static void requestBilling(string[] billingItems)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string billingItemsString = string.Join(",", billingItems);
			_requestBillingSkus(billingItemsString);
		}
	}

	public static void requestRestore()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_requestRestore();
		}
	}

	/// <summary>
	/// Returns 0 off iPhone, so point balances read as empty in the editor.
	/// </summary>
	public static int getPoint()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return _getPoint();
		else
			return 0;
	}

	public static void usePoint(int p)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			_usePoint(p);
	}

	public static void appendPoint(int p)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			_appendPoint(p);
	}

	public static void Key(int c)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			_Key(c);
	}
}
