// Stand-in for UnityEngine.Audio's AudioMixer and AudioMixerGroup (Unity is not to be had here): named float parameters, no sound.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        /// <summary>Any parameter name is taken as exposed.</summary>
        public bool SetFloat(string name_, float value_)
        {
            _values[name_] = value_;
            return true;
        }

        /// <summary>False (and 0) while the parameter has not been set.</summary>
        public bool GetFloat(string name_, out float value_) { return _values.TryGetValue(name_, out value_); }
    }

    // ---
    public class AudioMixerGroup : Object
    {
    }
}
