/*
 * Callbacks for billing outcomes: three take a message string, three take none.
 */
using UnityEngine;

public interface PriritecBillingCallbacks
{
	void onBillingFinished(string message);
	void onBillingSuccess(string message);
	void onBillingFailed(string message);
	void onFailed();
	void onFinished();
	void onSuccess();
}
