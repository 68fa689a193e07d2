/*
 * Exposes a static review request method whose body is empty.
 */
using UnityEngine;

public class NativeReviewRequest {
    public NativeReviewRequest() {
    }

	public static void RequestReview () {
	}

}
