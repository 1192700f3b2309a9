// Replaces naichilab's unityroom tweet asset (UnityRoomTweet): the sharing service is not rebuilt; the share address is printed.
using System;
using UnityEngine;

namespace naichilab
{
    public static class UnityRoomTweet
    {
        public static void Tweet(string gameId, string text, params string[] hashtags)
        {
            Debug.Log("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(text) +
                "&url=" + Uri.EscapeDataString("https://unityroom.com/games/" + gameId) +
                "&hashtags=" + string.Join(",", Array.ConvertAll(hashtags, Uri.EscapeDataString)));
        }
    }
}
