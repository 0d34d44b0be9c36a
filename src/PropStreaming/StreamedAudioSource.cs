namespace PropStreaming
{
    /// <summary>
    /// A pooled sound emitter: plays one prop's event while placed.
    /// </summary>
    public class StreamedAudioSource : FMODAudioSource
    {
        public void Play(string eventPath)
        {
            LoadEvent(eventPath);
            Play();
        }

        // A pooled emitter lets its event go when the prop is unloaded.
        public new void Stop()
        {
            base.Stop();
            GetInstance().release();
        }
    }
}
