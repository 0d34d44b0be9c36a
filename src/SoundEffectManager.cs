using System.Collections.Generic;

// Plays the game's sound effects. There is no sound device: it keeps what was played.
public class SoundEffectManager
{
    public static SoundEffectManager instance { get; } = new SoundEffectManager();

    public List<QuestTag.QuestSound> playedQuestSounds = new List<QuestTag.QuestSound>();

    public void Play(QuestTag.QuestSound sound)
    {
        playedQuestSounds.Add(sound);
    }
}
