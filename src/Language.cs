/// <summary>
/// The two choices of language, English and Japanese.
/// </summary>
public enum Language { English, Japanese }
