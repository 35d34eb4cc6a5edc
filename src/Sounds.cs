/*
 * Holds the numeric event IDs that the skill states pass to AkSoundEngine.PostEvent, one for each
 * sound in each of three skin sets: BASE, PROJECT and ASHEN. A state reads
 * CharacterMain.skinIndex, picks the matching set's IDs and posts them on its game object.
 */
using RoR2;
using UnityEngine;

namespace Pyke
{
    /// <summary>
    /// The fields are static and not readonly, so a change to one affects every later PostEvent
    /// that reads it.
    /// </summary>
    internal class Sounds
    {
        /// <summary>
        /// ASHEN set, chosen when skinIndex is 2; each value goes to the sound engine unchanged.
        /// </summary>
        internal static uint Play_Pyke_ASHEN_QCAS = 131412990;
        internal static uint Play_Pyke_ASHEN_QSHORT = 244906043;
        internal static uint Play_Pyke_ASHEN_M1HIT = 444780323;
        internal static uint Play_Pyke_ASHEN_RESET = 1150182199;
        internal static uint Play_Pyke_ASHEN_RCAST = 1765620293;
        internal static uint Play_Pyke_ASHEN_RHIT = 2389704519;
        internal static uint Play_Pyke_ASHEN_EMIS = 3672474480;
        internal static uint Play_Pyke_ASHEN_EHIT = 3874644398;
        internal static uint Play_Pyke_ASHEN_PASSIVE = 3901340141;
        internal static uint Play_Pyke_ASHEN_M1SWING = 4008679694;
        internal static uint Play_Pyke_ASHEN_QHIT = 4156511354;
        internal static uint Play_Pyke_ASHEN_QTHROW = 2453816481;
        /// <summary>
        /// BASE set, chosen when skinIndex is 0.
        /// </summary>
        internal static uint Play_Pyke_BASE_RHIT = 965700309;
        internal static uint Play_Pyke_BASE_QSHORT = 1420587513;
        internal static uint Play_Pyke_BASE_RCAST = 1761271767;
        internal static uint Play_Pyke_BASE_RESET = 2200912013;
        internal static uint Play_Pyke_BASE_PASSIVE = 2359081487;
        internal static uint Play_Pyke_BASE_EHIT = 2516495288;
        internal static uint Play_Pyke_BASE_EMIS = 2582870358;
        internal static uint Play_Pyke_BASE_M1SWING = 2638724092;
        internal static uint Play_Pyke_BASE_QHIT = 2798362228;
        internal static uint Play_Pyke_BASE_QCAS = 2933421816;
        internal static uint Play_Pyke_BASE_M1HIT = 3796306889;
        internal static uint Play_Pyke_BASE_QTHROW = 1333618415;
        /// <summary>
        /// PROJECT set, chosen when skinIndex is 1.
        /// </summary>
        internal static uint Play_Pyke_PROJECT_M1HIT = 778742253;
        internal static uint Play_Pyke_PROJECT_RCAST = 834878611;
        internal static uint Play_Pyke_PROJECT_PASSIVE = 841153299;
        internal static uint Play_Pyke_PROJECT_QCAS = 1681626820;
        internal static uint Play_Pyke_PROJECT_QHIT = 2086010760;
        internal static uint Play_Pyke_PROJECT_M1SWING = 2812492256;
        internal static uint Play_Pyke_PROJECT_QSHORT = 3360106133;
        internal static uint Play_Pyke_PROJECT_RESET = 3445043897;
        internal static uint Play_Pyke_PROJECT_RHIT = 3977638649;
        internal static uint Play_Pyke_PROJECT_EHIT = 4062807460;
        internal static uint Play_Pyke_PROJECT_EMIS = 4130359186;
        internal static uint Play_Pyke_PROJECT_QTHROW = 409385795;

    }
}
