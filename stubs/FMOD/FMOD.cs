// Stand-in for FMOD Studio (sound engine API): event instances keep what is set on them; nothing plays.
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE
    }
}

namespace FMOD.Studio
{
    public struct PARAMETER_ID
    {
        public uint data1;
        public uint data2;
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    // A handle, as in FMOD: copies share one event; a default handle is invalid.
    public struct EventInstance
    {
        sealed class State
        {
            public string path;
            public bool playing, paused, released;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            public readonly Dictionary<PARAMETER_ID, float> parametersById = new Dictionary<PARAMETER_ID, float>();
        }

        State state;

        internal static EventInstance Create(string path)
        {
            return new EventInstance { state = new State { path = path } };
        }

        bool Valid => state != null && !state.released;

        public bool isValid() => Valid;

        RESULT Set(System.Action<State> change)
        {
            if (!Valid)
                return RESULT.ERR_INVALID_HANDLE;
            change(state);
            return RESULT.OK;
        }

        public RESULT start() => Set(s => s.playing = true);
        /// <summary>
        /// The mode is ignored and playback goes straight to STOPPED, whereas FMOD with
        /// ALLOWFADEOUT reports STOPPING while the fade runs.
        /// </summary>
        public RESULT stop(STOP_MODE mode) => Set(s => s.playing = false);
        /// <summary>
        /// The handle turns invalid at once, while FMOD keeps a released instance valid and playing
        /// until it stops and is destroyed.
        /// </summary>
        public RESULT release() => Set(s => s.released = true);
        public RESULT setPaused(bool paused) => Set(s => s.paused = paused);
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Set(s => s.parameters[name] = value);
        public RESULT setParameterByID(PARAMETER_ID id, float value, bool ignoreseekspeed = false) => Set(s => s.parametersById[id] = value);

        public RESULT getPaused(out bool paused)
        {
            paused = Valid && state.paused;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE playback)
        {
            playback = Valid && state.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            if (!Valid)
                return RESULT.ERR_INVALID_HANDLE;
            // An unset or unknown name gives 0 with OK here; FMOD reports an unknown parameter as
            // an error.
            state.parameters.TryGetValue(name, out value);
            return RESULT.OK;
        }

        // Stand-in only: the event path the instance was created from.
        public string path => state?.path;
    }
}
