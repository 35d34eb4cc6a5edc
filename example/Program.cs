// The start: plays the host. The stand-in BepInEx loads the plugin, the stand-in game loads its
// content and begins a run, then each command of the script (a file, else standard input) plays it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;

namespace Pyke.Example
{
    internal static class Program
    {
        private static readonly string[] skillNames = { "primary", "secondary", "utility", "special" };

        private static int Main(string[] args)
        {
            Application.logMessageReceived += (text, stack, type) => Console.WriteLine(text);
            RoR2Application.Boot(() => Chainloader.LoadPlugins(Assembly.Load("Pyke")));
            Run run = Run.Begin();
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                try
                {
                    Execute(run, words);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static Vector3 Point(string[] words, int at)
        {
            return new Vector3(Number(words[at]), Number(words[at + 1]), Number(words[at + 2]));
        }

        private static int Skill(string name)
        {
            int skill = Array.IndexOf(skillNames, name);
            return skill >= 0 ? skill : throw new ArgumentException("no skill named " + name);
        }

        private static CharacterBody Player(Run run)
        {
            return run.player ? run.player : throw new ArgumentException("no player: use player BODY first");
        }

        private static void Execute(Run run, string[] words)
        {
            switch (words[0])
            {
                case "content":
                    PrintContent();
                    break;
                case "player":
                    run.SpawnPlayer(words[1], words.Length > 3 && words[2] == "skin" ? int.Parse(words[3]) : 0);
                    break;
                case "monster":
                    float hp = Option(words, "hp", 100f);
                    float? health = words.Contains("health") ? Option(words, "health", hp) : (float?)null;
                    run.SpawnMonster(words[1], Point(words, 2), hp, health, Option(words, "mass", 100f), words.Contains("boss"), words.Contains("elite"));
                    break;
                case "aim":
                    run.Aim(Point(words, 1));
                    break;
                case "hold":
                case "release":
                    run.SetButton(Skill(words[1]), words[0] == "hold");
                    break;
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "item":
                    ItemDef item = ItemCatalog.FindItemDef(words[1]) ?? throw new ArgumentException("no item named " + words[1]);
                    Player(run).inventory.GiveItem(item, int.Parse(words[2]));
                    break;
                case "infusion":
                    Player(run).inventory.AddInfusionBonus(uint.Parse(words[1]));
                    break;
                case "buff":
                    BuffDef buff = BuffCatalog.FindBuffDef(words[1]) ?? throw new ArgumentException("no buff named " + words[1]);
                    Player(run).AddTimedBuff(buff, Number(words[2]));
                    break;
                case "level":
                    Player(run).level = int.Parse(words[1]);
                    Player(run).RecalculateStats();
                    break;
                case "gameover":
                    string[] difficulties = { "easy", "normal", "hard" };
                    int difficulty = Array.IndexOf(difficulties, words[2]);
                    if ((words[1] != "win" && words[1] != "lose") || difficulty < 0)
                    {
                        throw new ArgumentException("gameover takes win|lose and easy|normal|hard");
                    }
                    run.GameOver(words[1] == "win", (DifficultyIndex)difficulty);
                    break;
                case "status":
                    PrintStatus(run);
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        private static float Option(string[] words, string name, float fallback)
        {
            int at = Array.IndexOf(words, name);
            return at >= 0 ? Number(words[at + 1]) : fallback;
        }

        private static string Text(string token)
        {
            return token + " \"" + Language.GetString(token) + "\"";
        }

        private static void PrintContent()
        {
            foreach (ReadOnlyContentPack pack in ContentManager.allLoadedContentPacks.Where(p => p.identifier != "RoR2.BaseContent"))
            {
                foreach (SurvivorDef survivor in pack.survivorDefs)
                {
                    CharacterBody body = survivor.bodyPrefab.GetComponent<CharacterBody>();
                    Console.WriteLine("survivor " + survivor.cachedName + ": body " + survivor.bodyPrefab.name + ", display " + survivor.displayPrefab.name);
                    Console.WriteLine("  name " + Text(body.baseNameToken));
                    Console.WriteLine("  subtitle " + Text(body.subtitleNameToken));
                    Console.WriteLine("  description " + Text(survivor.descriptionToken));
                    Console.WriteLine("  lore " + Text(body.baseNameToken.Replace("_NAME", "_LORE")));
                    Console.WriteLine("  outro " + Text(survivor.outroFlavorToken));
                    Console.WriteLine("  outro on failure " + Text(survivor.mainEndingEscapeFailureFlavorToken));
                    SkillLocator skills = survivor.bodyPrefab.GetComponent<SkillLocator>();
                    Console.WriteLine("  passive " + Text(skills.passiveSkill.skillNameToken) + ": " + Language.GetString(skills.passiveSkill.skillDescriptionToken));
                    foreach (string slot in skillNames)
                    {
                        var skill = (GenericSkill)typeof(SkillLocator).GetField(slot).GetValue(skills);
                        Console.WriteLine("  " + slot + " " + Text(skill.skillDef.skillNameToken) + ": " + Language.GetString(skill.skillDef.skillDescriptionToken));
                        Console.WriteLine("    state " + skill.skillDef.activationState.stateType.FullName + " on " + skill.skillDef.activationStateMachineName + ", stock " + skill.skillDef.baseMaxStock + ", recharge " + skill.skillDef.baseRechargeInterval + " s");
                    }
                    ModelSkinController skins = survivor.bodyPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<ModelSkinController>();
                    for (int i = 0; i < skins.skins.Length; i++)
                    {
                        SkinDef skin = skins.skins[i];
                        Console.WriteLine("  skin " + i + " " + Text(skin.nameToken) + ", unlockable " + (skin.unlockableDef ? skin.unlockableDef.cachedName : "none"));
                    }
                }
                Console.WriteLine("bodies: " + string.Join(", ", pack.bodyPrefabs.Select(b => b.name)));
                Console.WriteLine("entity states: " + string.Join(", ", pack.entityStateTypes.Select(t => t.FullName)));
                Console.WriteLine("buffs: " + string.Join(", ", pack.buffDefs.Select(b => b.name)));
                Console.WriteLine("projectiles: " + string.Join(", ", pack.projectilePrefabs.Select(p => p.name)));
                Console.WriteLine("effects: " + string.Join(", ", pack.effectPrefabs.Select(e => e.name)));
                Console.WriteLine("masters: " + string.Join(", ", pack.masterPrefabs.Select(m => m.name + " (body " + m.GetComponent<CharacterMaster>().bodyPrefab.name + ")")));
                foreach (UnlockableDef unlockable in pack.unlockableDefs)
                {
                    Console.WriteLine("unlockable " + unlockable.cachedName + ": " + unlockable.getUnlockedString());
                }
            }
        }

        private static string Num(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static void PrintStatus(Run run)
        {
            CharacterBody player = run.player;
            if (player)
            {
                Console.WriteLine("player " + player.name + " level " + Num(player.level) + " health " + Num(player.healthComponent.health) + "/" + Num(player.maxHealth) + " regen " + Num(player.regen)
                    + " damage " + Num(player.damage) + " crit " + Num(player.crit) + " attack speed " + Num(player.attackSpeed) + " move speed " + Num(player.moveSpeed));
                Console.WriteLine("  buffs: " + string.Join(", ", BuffCatalog.buffDefs.Where(player.HasBuff).Select(b => b.name).DefaultIfEmpty("none")));
                SkillLocator skills = player.skillLocator;
                Console.WriteLine("  stocks: " + string.Join(", ", skillNames.Select(s => s + " " + ((GenericSkill)typeof(SkillLocator).GetField(s).GetValue(skills)).stock)));
                Console.WriteLine("  states: " + string.Join(", ", player.GetComponents<EntityStateMachine>().Select(m => m.customName + " " + m.state?.GetType().FullName)));
                Console.WriteLine("  position " + player.transform.position + " velocity " + player.characterMotor.velocity);
            }
            foreach (CharacterBody monster in run.monsters.Where(m => m))
            {
                HurtBox hurtBox = monster.mainHurtBox;
                string marks = hurtBox ? string.Join(", ", hurtBox.GetComponentsInChildren<Transform>().Where(t => t != hurtBox.transform).Select(t => t.name.Replace("(Clone)", ""))) : "";
                Console.WriteLine("monster " + monster.name + " health " + Num(monster.healthComponent.health) + "/" + Num(monster.healthComponent.fullHealth) + " position " + monster.transform.position
                    + " velocity " + (monster.characterMotor ? monster.characterMotor.velocity : Vector3.zero) + (monster.healthComponent.alive ? " alive" : " dead") + (marks == "" ? "" : " carries " + marks));
            }
            foreach (AssetBundle bundle in AssetBundle.GetAllLoadedAssetBundles())
            {
                foreach (Material material in bundle.LoadAllAssets<Material>().Where(m => m.mainTextureOffset != Vector2.zero))
                {
                    Console.WriteLine("material " + material.name + " offset " + material.mainTextureOffset);
                }
            }
            Console.WriteLine("achievements: " + string.Join(", ", LocalUser.instance.granted.DefaultIfEmpty("none")));
        }
    }
}
