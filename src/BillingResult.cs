/*
 * Four billing result codes; None is zero and therefore the default value.
 */
using UnityEngine;

public enum BillingResult{
	None,
	Succeed,
	Failed,
	Cancelled
}
