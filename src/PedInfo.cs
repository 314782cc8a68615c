/*
 * Static helpers that ask the game's native functions about a single Ped. GetCauseOfDeathText
 * reads the ped's cause-of-death hash and maps it through the WEAPON_ constants to a short label,
 * folding related weapons into one label and returning "Unknown" for anything else. Each bool
 * method passes the ped to one native and returns its result unchanged. KillCounter's tick loop
 * uses IsFleeing, WasKilledByStealth and IsInCover to award bonuses. Nothing here holds state, so
 * the methods can be called in any order.
 */
using GTA;
using GTA.Native;
using System.Windows.Forms;

namespace KillCounter {
    /// <summary>
    /// Has no instance members: every member is a constant or a static method, so callers use it
    /// through the type name.
    /// </summary>
    public class PedInfo {
        /// <summary>
        /// Weapon hashes are stored as unsigned 32-bit values so hex literals above 0x7FFFFFFF fit.
        /// In the shown code they are read only as case labels in GetCauseOfDeathText, which
        /// switches on a uint to match.
        /// </summary>
        public const uint WEAPON_UNARMED = 0xA2719263;
        public const uint WEAPON_KNIFE = 0x99B507EA;
        public const uint WEAPON_NIGHTSTICK = 0x678B81B1;
        public const uint WEAPON_HAMMER = 0x4E875F73;
        public const uint WEAPON_BAT = 0x958A4A8F;
        public const uint WEAPON_GOLFCLUB = 0x440E4788;
        public const uint WEAPON_CROWBAR = 0x84BD7BFD;
        public const uint WEAPON_PISTOL = 0x1B06D571;
        public const uint WEAPON_COMBATPISTOL = 0x5EF9FEC4;
        public const uint WEAPON_APPISTOL = 0x22D8FE39;
        public const uint WEAPON_PISTOL50 = 0x99AEEB3B;
        public const uint WEAPON_MICROSMG = 0x13532244;
        public const uint WEAPON_SMG = 0x2BE6766B;
        public const uint WEAPON_ASSAULTSMG = 0xEFE7E2DF;
        public const uint WEAPON_ASSAULTRIFLE = 0xBFEFFF6D;
        public const uint WEAPON_CARBINERIFLE = 0x83BF0278;
        public const uint WEAPON_ADVANCEDRIFLE = 0xAF113F99;
        public const uint WEAPON_MG = 0x9D07F764;
        public const uint WEAPON_COMBATMG = 0x7FD62962;
        public const uint WEAPON_PUMPSHOTGUN = 0x1D073A89;
        public const uint WEAPON_SAWNOFFSHOTGUN = 0x7846A318;
        public const uint WEAPON_ASSAULTSHOTGUN = 0xE284C527;
        public const uint WEAPON_BULLPUPSHOTGUN = 0x9D61E50F;
        public const uint WEAPON_STUNGUN = 0x3656C8C1;
        public const uint WEAPON_SNIPERRIFLE = 0x05FC3C11;
        public const uint WEAPON_HEAVYSNIPER = 0x0C472FE2;
        public const uint WEAPON_REMOTESNIPER = 0x33058E22;
        public const uint WEAPON_GRENADELAUNCHER = 0xA284510B;
        public const uint WEAPON_RPG = 0xB1CA77B1;
        public const uint WEAPON_PASSENGER_ROCKET = 0x166218FF;
        public const uint WEAPON_AIRSTRIKE_ROCKET = 0x13579279;
        public const uint WEAPON_STINGER = 0x687652CE;
        public const uint WEAPON_MINIGUN = 0x42BF8A85;
        public const uint WEAPON_GRENADE = 0x93E220BD;
        public const uint WEAPON_STICKYBOMB = 0x2C3731D9;
        public const uint WEAPON_MOLOTOV = 0x24B17070;
        public const uint WEAPON_FIREEXTINGUISHER = 0x060EC506;
        public const uint WEAPON_PETROLCAN = 0x34A67B97;
        public const uint WEAPON_BALL = 0x23C9F95C;
        public const uint WEAPON_FLARE = 0x497FACC3;
        public const uint WEAPON_VEHICLE_ROCKET = 0xBEFDC581;
        public const uint WEAPON_BARBED_WIRE = 0x48E7B178;
        /// <summary>
        /// These entries are named for causes of death other than held weapons, and each gets its
        /// own label in the switch below.
        /// </summary>
        public const uint WEAPON_DROWNING = 0xFF58C4FB;
        public const uint WEAPON_BLEEDING = 0x8B7333FB;
        public const uint WEAPON_RAMMED_BY_CAR = 0x07FC7D7A;
        public const uint WEAPON_RUN_OVER_BY_CAR = 0xA36D413E;
        public const uint WEAPON_HELI_CRASH = 0x145F1012;
        public const uint WEAPON_FIRE = 0xDF8E89EB;
        public const uint WEAPON_BOTTLE = 0xF9E6AA4B;
        public const uint WEAPON_GUSENBERG = 0x61012683;
        public const uint WEAPON_SPECIALCARBINE = 0xC0A3098D;
        public const uint WEAPON_HEAVYPISTOL = 0xD205520E;
        public const uint WEAPON_SNSPISTOL = 0xBFD21232;
        public const uint WEAPON_BULLPUPRIFLE = 0x7F229F94;
        public const uint WEAPON_DAGGER = 0x92A27487;
        public const uint WEAPON_VINTAGEPISTOL = 0x083839C4;
        public const uint WEAPON_FIREWORK = 0x7F7497E5;
        public const uint WEAPON_MUSKET = 0xA89CB99E;
        public const uint WEAPON_HEAVYSHOTGUN = 0x3AABBBAA;
        public const uint WEAPON_MARKSMANRIFLE = 0xC734385A;
        public const uint WEAPON_HOMINGLAUNCHER = 0x63AB0442;
        public const uint WEAPON_PROXMINE = 0xAB564B93;
        public const uint WEAPON_FLAREGUN = 0x47757124;
        public const uint WEAPON_COMBATPDW = 0x0A3D4D34;
      
        /// <summary>
        /// The result is always one of the literal strings assigned below, never null, so callers
        /// can concatenate it directly.
        /// </summary>
        public static string GetCauseOfDeathText(Ped target)
        {
            string strCauseOfDeath;

            // The native's result comes back as an int. Without checked arithmetic, the cast to
            // uint keeps the bit pattern, so a negative result becomes the matching uint above
            // 0x7FFFFFFF and can equal constants such as WEAPON_UNARMED.
            var deathWeapon = (uint)Function.Call<int>(Hash.GET_PED_CAUSE_OF_DEATH, target);
            // Several hashes fall through to one shared case body, so labels describe weapon
            // families rather than exact weapons, and any value without a case drops to "Unknown".
            switch (deathWeapon)
            {
                // Each melee weapon keeps its own label rather than being grouped.
                case WEAPON_UNARMED:
                    strCauseOfDeath = "Fists";
                    break;
                case WEAPON_KNIFE:
                    strCauseOfDeath = "Knife";
                    break;
                case WEAPON_NIGHTSTICK:
                    strCauseOfDeath = "Nightstick";
                    break;
                case WEAPON_HAMMER:
                    strCauseOfDeath = "Hammer";
                    break;
                case WEAPON_BAT:
                    strCauseOfDeath = "Bat";
                    break;
                case WEAPON_GOLFCLUB:
                    strCauseOfDeath = "Golfclub";
                    break;
                case WEAPON_CROWBAR:
                    strCauseOfDeath = "Crowbar";
                    break;
                // These four pistol hashes share "Pistol". HEAVYPISTOL, SNSPISTOL and
                // VINTAGEPISTOL have their own cases further down, so they read differently.
                case WEAPON_PISTOL:
                case WEAPON_COMBATPISTOL:
                case WEAPON_APPISTOL:
                case WEAPON_PISTOL50:
                    strCauseOfDeath = "Pistol";
                    break;
                case WEAPON_MICROSMG:
                case WEAPON_SMG:
                case WEAPON_ASSAULTSMG:
                    strCauseOfDeath = "Sub Machine Gun";
                    break;
                // The three rifles here share "Assault Rifle"; BULLPUPRIFLE and SPECIALCARBINE are
                // matched separately and get their own labels.
                case WEAPON_ASSAULTRIFLE:
                case WEAPON_CARBINERIFLE:
                case WEAPON_ADVANCEDRIFLE:
                    strCauseOfDeath = "Assault Rifle";
                    break;
                case WEAPON_BULLPUPRIFLE:
                    strCauseOfDeath = "Bullpur Rifle";
                    break;

                case WEAPON_MUSKET:
                    strCauseOfDeath = "Musket";
                    break;

                case WEAPON_MG:
                case WEAPON_COMBATMG:
                    strCauseOfDeath = "Machine Gun";
                    break;
                // Five shotgun hashes share one label, including HEAVYSHOTGUN, although its
                // constant is declared far from the others.
                case WEAPON_PUMPSHOTGUN:
                case WEAPON_SAWNOFFSHOTGUN:
                case WEAPON_ASSAULTSHOTGUN:
                case WEAPON_BULLPUPSHOTGUN:
                case WEAPON_HEAVYSHOTGUN:
                    strCauseOfDeath = "Shotgun";
                    break;

                // MARKSMANRIFLE is grouped with the three sniper hashes, so all four read "Sniper
                // Rifle".
                case WEAPON_SNIPERRIFLE:
                case WEAPON_HEAVYSNIPER:
                case WEAPON_REMOTESNIPER:
                case WEAPON_MARKSMANRIFLE:
                    strCauseOfDeath = "Sniper Rifle";
                    break;
                case WEAPON_GRENADELAUNCHER:
                    strCauseOfDeath = "Grenade Launcher";
                    break;
                case WEAPON_RPG:
                    strCauseOfDeath = "RPG";
                    break;
                // Vehicle and passenger rockets share "Rocket", while the airstrike rocket below
                // keeps its own label.
                case WEAPON_VEHICLE_ROCKET:
                case WEAPON_PASSENGER_ROCKET:
                    strCauseOfDeath = "Rocket";
                    break;
                case WEAPON_AIRSTRIKE_ROCKET:
                    strCauseOfDeath = "Airstrike";
                    break;
                case WEAPON_STINGER:
                    strCauseOfDeath = "Stinger";
                    break;
                case WEAPON_MINIGUN:
                    strCauseOfDeath = "Minigun";
                    break;
                // Thrown and placed explosives each map to a distinct label, so the cause text
                // tells a grenade from a sticky bomb.
                case WEAPON_GRENADE:
                    strCauseOfDeath = "Grenade";
                    break;
                case WEAPON_STICKYBOMB:
                    strCauseOfDeath = "Stickybomb";
                    break;
                case WEAPON_MOLOTOV:
                    strCauseOfDeath = "Molotov";
                    break;
                case WEAPON_FIREEXTINGUISHER:
                    strCauseOfDeath = "Fire Extinguisher";
                    break;
                case WEAPON_PETROLCAN:
                    strCauseOfDeath = "Petrol Can";
                    break;


                case WEAPON_BALL:
                    strCauseOfDeath = "Ball";
                    break;

                case WEAPON_STUNGUN:
                    strCauseOfDeath = "Stungun";
                    break;
                case WEAPON_FLARE:
                    strCauseOfDeath = "Flare";
                    break;
                case WEAPON_BARBED_WIRE:
                    strCauseOfDeath = "Barbed Wire";
                    break;
                case WEAPON_FIRE:
                    strCauseOfDeath = "Fire";
                    break;
                // Drowning, bleeding and the two car causes report how the ped died rather than a
                // carried weapon; the helicopter case reads just "Crash".
                case WEAPON_DROWNING:
                    strCauseOfDeath = "Drowned";
                    break;
                case WEAPON_BLEEDING:
                    strCauseOfDeath = "Bleeding";
                    break;
                case WEAPON_RAMMED_BY_CAR:
                    strCauseOfDeath = "Rammed";
                    break;
                case WEAPON_RUN_OVER_BY_CAR:
                    strCauseOfDeath = "Run Over";
                    break;
                case WEAPON_HELI_CRASH:
                    strCauseOfDeath = "Crash";
                    break;
                case WEAPON_BOTTLE:
                    strCauseOfDeath = "Bottle";
                    break;
                case WEAPON_GUSENBERG:
                    strCauseOfDeath = "Gusenberg";
                    break;

                // SPECIALCARBINE reads "Carbine", while CARBINERIFLE falls under "Assault Rifle"
                // above, so the two carbines get different labels.
                case WEAPON_SPECIALCARBINE:
                    strCauseOfDeath = "Carbine";
                    break;
                case WEAPON_HEAVYPISTOL:
                    strCauseOfDeath = "Heavy Pistol";
                    break;
                case WEAPON_SNSPISTOL:
                    strCauseOfDeath = "SNS Pistol";
                    break;
                case WEAPON_DAGGER:
                    strCauseOfDeath = "Dagger";
                    break;
                case WEAPON_VINTAGEPISTOL:
                    strCauseOfDeath = "Vintage Pistol";
                    break;
                case WEAPON_FIREWORK:
                    strCauseOfDeath = "Firework";
                    break;
                // HOMINGLAUNCHER is matched separately from RPG and GRENADELAUNCHER, so each
                // launcher keeps its own label.
                case WEAPON_HOMINGLAUNCHER:
                    strCauseOfDeath = "Homing Missle";
                    break;
                case WEAPON_PROXMINE:
                    strCauseOfDeath = "Proximity Mine";
                    break;
                case WEAPON_FLAREGUN:
                    strCauseOfDeath = "Flaregun";
                    break;
                case WEAPON_COMBATPDW:
                    strCauseOfDeath = "Combat PDW";
                    break;
                    
                // Reached for any hash without a case above, including values from weapons not
                // declared as constants here.
                default:
                    strCauseOfDeath = "Unknown";
                    break;
            }

            return strCauseOfDeath;
        }

        /// <summary>
        /// Calls the native through a raw hash value cast to Hash instead of a named member.
        /// KillCounter records a 15 fleeing bonus the first time this returns true for a qualifying
        /// ped.
        /// </summary>
        public static bool IsFleeing(Ped target)
        {
            return Function.Call<bool>(unchecked((Hash)(-4914306754577202046L)) /* too new! */, target);
        }

        /// <summary>
        /// Uses a named Hash member and returns the native's answer for the given ped as is.
        /// </summary>
        public static bool IsStunned(Ped target)
        {
            return Function.Call<bool>(Hash.IS_PED_BEING_STUNNED, target);
        }

        /// <summary>
        /// KillCounter calls this on each qualifying tick; a true result records the 20 "in cover"
        /// bonus, which stays until the kill is paid.
        /// </summary>
        public static bool IsInCover(Ped target)
        {
            return Function.Call<bool>(Hash.IS_PED_IN_COVER, target);
        }

        /// <summary>
        /// Passes the ped to the named hurt-check native and returns its bool.
        /// </summary>
        public static bool IsHurt(Ped target)
        {
            return Function.Call<bool>(Hash.IS_PED_HURT, target);
        }

        /// <summary>
        /// Like IsFleeing, this reaches its native through a raw hash value cast to Hash rather
        /// than a named member.
        /// </summary>
        public static bool IsFatallyInjured(Ped target)
        {
            return Function.Call<bool>(unchecked((Hash)(-2866183790019126656L)) /* too new! */, target);
        }

        /// <summary>
        /// Goes through a raw hash value cast to Hash. KillCounter asks this about living peds too,
        /// on every qualifying tick, and a single true result records the 25 stealth bonus for the
        /// eventual kill.
        /// </summary>
        public static bool WasKilledByStealth(Ped target)
        {
            return Function.Call<bool>(unchecked((Hash)(-468362671831273472L)) /* too new! */, target);
        }

        /// <summary>
        /// Unlike WasKilledByStealth, this reaches its native through a named Hash member.
        /// </summary>
        public static bool WasKilledByTakedown(Ped target)
        {
            return Function.Call<bool>(Hash.WAS_PED_KILLED_BY_TAKEDOWN, target);
        }

    }

}
