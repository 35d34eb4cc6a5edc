/*
 * Loads the mod's asset bundle once from an embedded resource and passes the embedded sound bank
 * bytes to SoundAPI. Other code reads sprites, materials and prefabs from MainAssetBundle, so
 * PopulateAssets must run before any of them; the bank is added on every call.
 */
using RoR2;
using UnityEngine;
using R2API;
using RoR2.ContentManagement;

namespace Pyke
{
    class Assets
    {
		public static AssetBundle MainAssetBundle;

        public static void PopulateAssets()
        {
            if (MainAssetBundle == null)
            {
                using (var assetStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Pyke.pykeassets"))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(assetStream);
                }
            }

            using (var bankStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Pyke.Pyke.bnk"))
            {
                var bytes = new byte[bankStream.Length];
                bankStream.Read(bytes, 0, bytes.Length);
                SoundAPI.SoundBanks.Add(bytes);
            }
        }
    }
}
