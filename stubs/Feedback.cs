// Stand-in for the HHTools feedback service (a feedback server, not rebuilt): a submission is handed
// to a printed local record on the next frame; nothing goes over the network.
using System;
using System.Collections;
using UnityEngine;

namespace HHTools
{
    public static class Feedback
    {
        public static IEnumerator SubmitFeedback(int projectId, int categoryId, string text, Action onSuccess, Action<string> onError)
        {
            yield return null;
            Debug.Log(string.Format("Feedback record: project {0}, category {1}: {2}", projectId, categoryId, text));
            if (onSuccess != null) onSuccess();
        }
    }
}
