// Stands in for Unity's UnityEngine.AudioSource: plays its clip on the frame clock with no sound
// device; isPlaying stays true until the clip's length of play time (Time.time, the sum of the
// frames' deltaTime) has passed, and time tells the position in the clip.
namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private float _position;
        private float _anchor;
        private bool _playing;
        private bool _paused;

        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;

        public AudioClip clip
        {
            get => _clip;
            set
            {
                // A new clip stops what was playing and starts from its beginning.
                if (!ReferenceEquals(_clip, value)) Stop();
                _clip = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return _playing && !_paused;
            }
        }

        public float time
        {
            get
            {
                Advance();
                return _position;
            }
            set
            {
                Advance();
                float length = _clip != null ? _clip.length : 0f;
                _position = value < 0f ? 0f : (value > length ? length : value);
            }
        }

        public void Play()
        {
            Advance();
            if (_clip == null) return;
            if (_paused)
            {
                _paused = false;
            }
            else if (_playing || _position >= _clip.length)
            {
                _position = 0f;
            }
            _playing = true;
            _anchor = Time.time;
        }

        public void Pause()
        {
            Advance();
            if (_playing) _paused = true;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _position = 0f;
        }

        /// <summary>Moves the position by the play time that passed since the last look.</summary>
        private void Advance()
        {
            if (!_playing || _paused || _clip == null) return;
            float now = Time.time;
            _position += now - _anchor;
            _anchor = now;
            float length = _clip.length;
            if (_position < length) return;
            if (loop && length > 0f)
            {
                _position %= length;
            }
            else
            {
                // A finished clip rests at its end until it is played or stopped again.
                _position = length;
                _playing = false;
            }
        }
    }
}
