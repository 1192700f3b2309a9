using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A conversation: lines in order, then optional answers, each leading to its own follow-up talk.
/// </summary>
public class Talking : ScriptableObject
{
    public TalkData talkData = new TalkData();

    [Serializable]
    public class TalkData
    {
        public List<Serif> serifs = new List<Serif>();
        public List<Answer> answers = new List<Answer>();
    }

    [Serializable]
    public class Serif
    {
        public Sprite characterSprite;
        public string serifText;
    }

    [Serializable]
    public class Answer
    {
        public string answerText;
        public TalkData talkData = new TalkData();
    }
}
