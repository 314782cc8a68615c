// Stand-in for the game's script host: not the real natives. Each native that PedInfo calls is
// answered from the ped's state in the stand-in world; any other is an error.
using System;

namespace GTA.Native
{
    public enum Hash : ulong
    {
        GET_PED_CAUSE_OF_DEATH = 1,
        IS_PED_BEING_STUNNED,
        IS_PED_IN_COVER,
        IS_PED_HURT,
        WAS_PED_KILLED_BY_TAKEDOWN,
    }

    public class InputArgument
    {
        internal readonly object Value;

        private InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(Ped value)
        {
            return new InputArgument(value);
        }
    }

    public static class Function
    {
        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            var ped = (Ped)arguments[0].Value;
            object result;
            switch (hash)
            {
                case Hash.GET_PED_CAUSE_OF_DEATH: result = ped.CauseOfDeath; break;
                case Hash.IS_PED_BEING_STUNNED: result = ped.IsStunned; break;
                case Hash.IS_PED_IN_COVER: result = ped.IsInCover; break;
                case Hash.IS_PED_HURT: result = ped.IsHurt; break;
                case Hash.WAS_PED_KILLED_BY_TAKEDOWN: result = ped.KilledByTakedown; break;
                case (Hash)0xBBCCE00B381F8482: result = ped.IsFleeing; break;
                case (Hash)0xD839450756ED5A80: result = ped.IsDead; break; // is fatally injured
                case (Hash)0xF9800AA1A771B000: result = ped.KilledByStealth; break;
                default: throw new ArgumentException("unknown native: 0x" + ((ulong)hash).ToString("X16"));
            }
            return (T)result;
        }
    }
}
