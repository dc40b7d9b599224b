// Stand-in for the app store's billing service: answers unpaid unless a test sets AnswerPaid.
using System;
using UnityEngine;

public static class Billing {
	public static bool AnswerPaid = false;
	public static bool Available { get { return true; } }

	public static void Purchase(string productId, Action<bool> done) {
		Debug.Log("Billing: the store answered " + (AnswerPaid ? "paid" : "unpaid") + " for " + productId);
		done(AnswerPaid);
	}
}
