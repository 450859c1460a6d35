// Stand-in for Rewired's ReInput (the controller library, not to be had here): players made on demand, joysticks the host attaches.
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }

    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        /// <summary>Host API (not Rewired's): a joystick plugged into the player (made on demand).</summary>
        public static Joystick AttachJoystick(int playerId_, string name_, bool supportsVibration_)
        {
            var joystick = new Joystick(name_, supportsVibration_);
            players.GetPlayer(playerId_).controllers._joysticks.Add(joystick);
            return joystick;
        }

        internal static void ResetWorld() { players._players.Clear(); }

        // ---
        public sealed class PlayerHelper
        {
            internal readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();

            /// <summary>The player of that id, made on first use; null for a negative id.</summary>
            public Player GetPlayer(int playerId_)
            {
                if (playerId_ < 0)
                    return null;
                if (!_players.TryGetValue(playerId_, out Player player))
                    _players[playerId_] = player = new Player(playerId_);
                return player;
            }
        }
    }
}
