/*
 * Both the constructor and RequestReview have empty bodies and do nothing.
 */
using UnityEngine;

public class NativeReviewRequest {
    public NativeReviewRequest() {
    }
    public static void RequestReview() {
	}
}
