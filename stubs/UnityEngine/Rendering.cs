// Stand-in for the Unity engine's sprites, sound and animation (UnityEngine), and the namespaces
// UnityEngine.UI, UnityEngine.Events and UnityEngine.SceneManagement that the game's scripts name
// but take nothing from. Nothing is drawn or heard: each keeps what it was told, for the host to
// read. Not Unity's code.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Keeps the name of the state it last played.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName) {
            state = stateName;
        }
    }

    /// <summary>
    /// Counts its plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public int plays;

        public void Play() {
            plays++;
        }
    }
}

namespace UnityEngine.UI { }

namespace UnityEngine.Events { }

namespace UnityEngine.SceneManagement { }
