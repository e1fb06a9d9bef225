/*
 * Static wrappers around native functions linked into the iOS player through
 * DllImport("__Internal"). Each public method first checks that Application.platform is
 * IPhonePlayer, and only then calls the matching extern. On every other platform, including the
 * editor, void methods do nothing and value-returning methods give a fixed fallback. The class
 * keeps no state of its own, and the shown code enforces no call order, so any sequencing rules
 * belong to the native side.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class Binding
{
	///バージョン取得
	[DllImport("__Internal")]
	private static extern string getVer(string a);

	///初期設定
	[DllImport("__Internal")]
	private static extern void Start(string a);
	///初期設定(黒画面）
	[DllImport("__Internal")]
	private static extern void Start0(string a);

	///ハードキー終了
	[DllImport("__Internal")]
	private static extern void Quit(string a);

	///広告表示許可
	[DllImport("__Internal")]
	private static extern void Adv_on(string a);
	///広告表示拒否
	[DllImport("__Internal")]
	private static extern void Adv_off(string a);

	///外部ブラウザジャンプ
	[DllImport("__Internal")]
	private static extern int jumpWeb(string a);

	///ＧＡ送信（カスタム変数）
	[DllImport("__Internal")]
	private static extern void GA_send(string a);
	///広告表示制御
	[DllImport("__Internal")]
	private static extern void GA_ad(bool a);

	///ログイン
	[DllImport("__Internal")]
	private static extern int AchievementSignInIdx_();

	///クリアⅠ取得
	[DllImport("__Internal")]
	private static extern int AchievementShowGet_();

	///クリアⅠ表示
	[DllImport("__Internal")]
	private static extern void AchievementShow_();


	///実績解除
	[DllImport("__Internal")]
	private static extern void setAchievement_(string a);

	///実績要チェック
	[DllImport("__Internal")]
	private static extern void prgAchievementCheck_();

	///実績解除要チェック
	[DllImport("__Internal")]
	private static extern void unlockAchievementCheck_();

	///実績表示
	[DllImport("__Internal")]
	private static extern void showAchievement_();

	///バックグラウンドに入るときに呼ばれる
	[DllImport("__Internal")]
	private static extern void DidEnterBackground_();
	///フォアグラウンドに戻るタイミングで呼ばれる
	[DllImport("__Internal")]
	private static extern void WillEnterForeground_();
	///message出力
    [DllImport("__Internal")]
    private static extern void openMessageDialog_(string title ,string msg, string btn);

	/// <summary>
	/// Logs the platform on every call, including on iPhone. On any other platform it returns the
	/// literal "[ERROR]" instead of a version, so callers that parse or compare the result must
	/// handle that text.
	/// </summary>
	public static string b_ver(string a)
	{
		Debug.Log("platform=" + Application.platform);
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return getVer(a);
		else
			return "[ERROR]";
	}

	/// <summary>
	/// Forwards the argument unchanged to the native Start; off iPhone, no initialisation happens
	/// at all.
	/// </summary>
	public static void init(string a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			Start(a);
	}

	public static void init0(string a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			Start0(a);
	}

	/// <summary>
	/// Off iPhone this does nothing, so the hard-key exit path never closes the app there.
	/// </summary>
	public static void exit(string a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			Quit(a);
	}

	public static void adv_on(string a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			Adv_on(a);
	}

	public static void adv_off(string a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			Adv_off(a);
	}

	/// <summary>
	/// On iPhone it returns whatever jumpWeb reports. Elsewhere it returns 1 without opening
	/// anything, so a caller cannot tell that fallback apart from a native result of 1.
	/// </summary>
	public static int site(string a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return jumpWeb(a);
		}
		else
			return 1;
	}

	public static void ga_send(string a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			GA_send(a);
	}

	/// <summary>
	/// Unlike the other wrappers, this passes a bool straight through to the native ad control.
	/// </summary>
	public static void ga_ad(bool a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			GA_ad(a);
	}

	/// <summary>
	/// Returns 0 off iPhone; callers that treat 0 as a sign-in state will see that state in the
	/// editor.
	/// </summary>
	public static int AchievementSignInIdx()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return AchievementSignInIdx_();
		else
			return 0;
	}

	/// <summary>
	/// Also falls back to 0 off iPhone, the same value as AchievementSignInIdx.
	/// </summary>
	public static int AchievementShowGet()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return AchievementShowGet_();
		else
			return 0;
	}

	public static void AchievementShow()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			AchievementShow_();
	}

	/// <summary>
	/// Forwards the identifier string as given, without checking it on the managed side.
	/// </summary>
	public static void setAchievement(string a)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			setAchievement_(a);
		}
	}

	public static void prgAchievementCheck()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			prgAchievementCheck_();
		}
	}

	public static void unlockAchievementCheck()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			unlockAchievementCheck_();
		}
	}

	public static void showAchievement()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			showAchievement_();
	}

	/// <summary>
	/// The lifecycle hooks run only on iPhone. Background and foreground handling written against
	/// them is never exercised in the editor.
	/// </summary>
	public static void DidEnterBackground()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			DidEnterBackground_();
	}
	public static void WillEnterForeground()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			WillEnterForeground_();
	}

	/// <summary>
	/// Off iPhone no dialog appears and no managed fallback is shown, so the message is silently
	/// dropped.
	/// </summary>
	public static void openMessageDialog(string title, string msg, string btn)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			openMessageDialog_(title, msg, btn);
	}



}
