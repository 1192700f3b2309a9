// The title's talks and stories in their plainest form: plain lines said by a placeholder operator.
using UnityEngine;

public static class TitleContent
{
    static Sprite operatorFace;

    /// <summary>
    /// The operator sprite is made on first use and then cached, so every talk shares that one
    /// sprite.
    /// </summary>
    static Sprite Face { get { return operatorFace ?? (operatorFace = Make.Sprite("Operator")); } }

    public static Talking Intro()
    {
        return Make.Talk(Face,
            "Welcome aboard, pilot. I am your operator.",
            "Drones come at our base in endless waves.",
            "Let us start with a short training flight. Fire with {Shot}.");
    }

    public static Talking Intro2()
    {
        return Make.Talk(Face,
            "Training complete. Well flown.",
            "This armor is yours now. Choose PLAY when you are ready.");
    }

    /// <summary>
    /// One title story button is built for each entry here, so the length of this array sets how
    /// long the story list is.
    /// </summary>
    public static Talking[] Stories()
    {
        return new[]
        {
            Make.Talk(Face, "Story one: the base was built on an old quarry.", "Nobody expected the drones to find it."),
            Make.Talk(Face, "Story two: every armor is named after a bird.", "Mine would be a crow, I think."),
            Make.Talk(Face, "Story three: the first pilot never came back.", "We still keep a seat for her."),
            Make.Talk(Face, "Story four: the last secret.", "You found it. Thank you for flying with us."),
        };
    }

    public static Talking[] RandomTalks()
    {
        Talking question = Make.Talk(Face, "May I ask you something?", "Tea or coffee before a flight?");
        // Each answer is labelled with its button text and leads to its own one-line reply talk.
        Make.Answer(question, "TEA", Make.Talk(Face, "Tea it is. I will put the kettle on."));
        Make.Answer(question, "COFFEE", Make.Talk(Face, "Strong and black, then. Good choice."));
        // The question with its two answers comes first among the three talks handed to the
        // title's TalkManager.
        return new[]
        {
            question,
            Make.Talk(Face, "Coins buy new armors and stories.", "Spend them well."),
            Make.Talk(Face, "The blade clears bullets close to you.", "Use it with {Blade}."),
        };
    }
}
