// Stand-in for the game's script host: not the real API, only the members the KillCounter script
// calls, answering from a simple in-memory world that the host side (the example, the tests) sets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GTA
{
    public static class Game
    {
        public static Player Player { get; set; } = new Player();
    }

    public class Player
    {
        public Ped Character { get; set; }
        public int Money { get; set; }
    }

    public struct Model
    {
        private readonly int hash;

        public Model(int hash)
        {
            this.hash = hash;
        }

        public override int GetHashCode()
        {
            return hash;
        }
    }

    public static class World
    {
        /// <summary>Host side: every ped in the world, the player's among them.</summary>
        public static readonly List<Ped> Peds = new List<Ped>();

        public static Ped[] GetNearbyPeds(Ped ped, float radius)
        {
            return Peds.Where(other => other != ped && Distance(other.Position, ped.Position) <= radius).ToArray();
        }

        private static double Distance(PointF a, PointF b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
    }

    /// <summary>
    /// A ped's state is set by the host side; the script only reads it.
    /// </summary>
    public class Ped
    {
        private static int lastHandle;
        private readonly int handle;
        private readonly HashSet<Ped> attackers = new HashSet<Ped>();

        public Ped(Model model, bool isHuman)
        {
            handle = ++lastHandle;
            Model = model;
            IsHuman = isHuman;
        }

        public Model Model { get; }
        public bool IsHuman { get; }
        public PointF Position { get; set; }
        public bool IsDead { get; set; }
        public bool IsOnFire { get; set; }
        public bool InVehicle { get; set; }
        public bool IsProne { get; set; }
        public bool IsGettingUp { get; set; }
        public bool IsShooting { get; set; }
        public bool IsReloading { get; set; }
        public bool IsDucking { get; set; }
        public bool IsRunning { get; set; }

        // Read through natives (GTA.Native.Function).
        public bool IsFleeing { get; set; }
        public bool IsInCover { get; set; }
        public bool IsStunned { get; set; }
        public bool KilledByStealth { get; set; }
        public bool KilledByTakedown { get; set; }
        /// <summary>The hash of the weapon the ped died by.</summary>
        public int CauseOfDeath { get; set; }

        /// <summary>A ped that anyone has damaged counts as hurt.</summary>
        internal bool IsHurt => attackers.Count > 0;

        /// <summary>Host side: the attacker damages this ped.</summary>
        public void Damage(Ped attacker)
        {
            attackers.Add(attacker);
        }

        public bool HasBeenDamagedBy(Ped entity)
        {
            return attackers.Contains(entity);
        }

        public bool IsInVehicle()
        {
            return InVehicle;
        }

        /// <summary>The handle, the same on every tick.</summary>
        public override int GetHashCode()
        {
            return handle;
        }
    }
}
