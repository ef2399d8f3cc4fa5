using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using PitConfortavel;
using UnityEngine;
using Xunit;

// Harmony's patches, ModConfig and Paths are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PitConfortavel.Tests
{
    public class PluginTests : IDisposable
    {
        private const string GeneralSection = "[Geral]\n";
        private const string HudSection = "[Interface (HUD de Construção)]\n";
        private const string ExportSection = "[Exportação]\n";

        private readonly string _configFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private PitConfortavelPlugin _plugin;

        private string ConfigFilePath => Path.Combine(_configFolder, PitConfortavelPlugin.ModGUID + ".cfg");

        [Fact]
        public void LoadWritesDefaultSettingsReadsEditedOnesAndUnloadRestoresTheGameRange()
        {
            Load();
            string settings = File.ReadAllText(ConfigFilePath);
            foreach (string line in new[] { "ComfortRadius = 100", "ShowComfortInBuildHud = True", "ShowNonComfortItems = True",
                "ShowComfortGroup = True", "ShowConfiguredRadiusInHud = True", "ExportComfortItemsList = True" })
            {
                Assert.Contains(line, settings);
            }

            Unload();
            File.WriteAllText(ConfigFilePath, settings.Replace("ComfortRadius = 100", "ComfortRadius = 20"));
            Load();
            Vector3 spot = new Vector3(1000f, 0f, 0f);
            Piece at5 = PlacedPiece(spot, 5f), at15 = PlacedPiece(spot, 15f);
            PlacedPiece(spot, 25f);
            // The pieces sit at 1005, 1015 and 1025 on x, so 5 and 15 are within the 20-metre
            // radius and 25 is not.
            Assert.Equal(new[] { at5, at15 }, NearbyComfort(spot));

            Unload();
            // Without the plug-in the game's own 10-metre search applies, so only the piece 5
            // metres away remains.
            Assert.Equal(new[] { at5 }, NearbyComfort(spot));
        }

        [Fact]
        public void ComfortRadiusWidensTheSearchAndFallsBackToTenMetres()
        {
            Vector3 spot = new Vector3(2000f, 0f, 0f);
            Piece at5 = PlacedPiece(spot, 5f), at15 = PlacedPiece(spot, 15f), at50 = PlacedPiece(spot, 50f);
            PlacedPiece(spot, 150f);
            // The game's lookup leaves out a comfort-0 piece, even at 1 metre.
            PlacedPiece(spot, 1f, comfort: 0);

            Load();
            // The default radius of 100 takes in 5, 15 and 50 metres but not 150.
            Assert.Equal(new[] { at5, at15, at50 }, NearbyComfort(spot));

            // A radius of 0 is not used as given. The search falls back to 10 metres and keeps
            // only the piece at 5.
            Load(GeneralSection + "ComfortRadius = 0");
            Assert.Equal(new[] { at5 }, NearbyComfort(spot));
        }

        [Fact]
        public void BuildHudAppendsComfortInfoAfterTheGameText()
        {
            // The HUD shows the radius rounded to one decimal, so 12.35 appears as 12.4.
            Load(GeneralSection + "ComfortRadius = 12.35");

            // The game's text, here the piece name, comes first. The plug-in appends comfort,
            // group, radius and, since this piece has a fire object, the fire warning.
            Assert.Equal("Fogueira\n\n<color=#FFD700>★ Conforto: +2</color> <color=#CCCCCC>(Fogo/Fogueira)</color>"
                + " <color=#70C0FF>[Raio: 12.4m]</color>\n<color=#FFA24C>⚠ Requer fogo/aceso para conceder conforto</color>",
                HudText(Prefab("firepit", "Fogueira", 2, Piece.ComfortGroup.Fire, fire: true)));
            Assert.Equal("Parede\n\n<color=#888888>○ Não concede conforto</color>", HudText(Prefab("wall", "Parede", 0)));
        }

        [Fact]
        public void BuildHudHonoursEachSwitchAndSkipsNoPiece()
        {
            GameObject fire = Prefab("firepit", "Fogueira", 2, Piece.ComfortGroup.Fire, fire: true);
            GameObject wall = Prefab("wall", "Parede", 0);

            // Each Load writes a new .cfg that holds only these lines, so settings not named keep
            // their defaults.
            Load(HudSection + "ShowNonComfortItems = false\nShowComfortGroup = false\nShowConfiguredRadiusInHud = false");
            Assert.Equal("Fogueira\n\n<color=#FFD700>★ Conforto: +2</color>\n<color=#FFA24C>⚠ Requer fogo/aceso para conceder conforto</color>",
                HudText(fire));
            Assert.Equal("Parede", HudText(wall));
            // With no piece selected, the game writes an empty text and nothing is appended.
            Assert.Equal("", HudText(null));

            Load(HudSection + "ShowComfortInBuildHud = false");
            Assert.Equal("Fogueira", HudText(fire));
        }

        [Fact]
        public void ExportWritesTheSortedListOnceASessionAndSurvivesAFailure()
        {
            string listPath = Path.Combine(_configFolder, "PitConfortavel_Itens.txt");
            ZNetScene scene = new ZNetScene();
            // The prefabs cover each case of the export. The non-comfort wall and the null entry
            // are left out. The second table_a is dropped, so the first one's name and comfort
            // stay. The banner's empty name is replaced by its prefab name.
            scene.m_prefabs.AddRange(new[]
            {
                Prefab("table_b", "Mesa B", 1, Piece.ComfortGroup.Table),
                Prefab("wall", "Parede", 0),
                Prefab("table_a", "Mesa A", 1, Piece.ComfortGroup.Table),
                Prefab("firepit", "Fogueira", 1, Piece.ComfortGroup.Fire, fire: true),
                Prefab("table_a", "Mesa A duplicada", 2, Piece.ComfortGroup.Table),
                Prefab("table_big", "Mesa grande", 3, Piece.ComfortGroup.Table),
                Prefab("banner", "", 1, Piece.ComfortGroup.Banner),
                null
            });

            Load(ExportSection + "ExportComfortItemsList = false");
            scene.Awake();
            Assert.False(File.Exists(listPath));

            Load(ExportSection + "ExportComfortItemsList = true");
            string notAFolder = Path.Combine(_configFolder, "not-a-folder");
            File.WriteAllText(notAFolder, "");
            Paths.ConfigPath = notAFolder;
            StringWriter log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                scene.Awake();
            }
            finally
            {
                Console.SetOut(console);
            }
            // The failure is logged rather than thrown, and it does not use up the session's
            // export: the next Awake still writes the list.
            Assert.Contains("Erro ao escanear e exportar itens de conforto", log.ToString());

            // The list's folder comes from Paths.ConfigPath at the time Awake runs, not at the
            // time of loading.
            Paths.ConfigPath = _configFolder;
            scene.Awake();
            string[] lines = File.ReadAllLines(listPath);
            Assert.Contains("Total de itens de conforto encontrados: 5", lines);
            Assert.Contains("Alcance de conforto configurado no mod: 100 metros", lines);
            // Groups come in name order (Banner, Fire, Table), not in enum order, which would put
            // Fire first. Within a group, higher comfort comes first and then names in
            // alphabetical order, so Mesa grande at +3 precedes Mesa A and Mesa B at +1.
            Assert.Equal(new[]
            {
                "--- GRUPO: Banner ---",
                "  • banner                    | Conforto: +1 | Prefab: banner",
                "",
                "--- GRUPO: Fire ---",
                "  • Fogueira                  | Conforto: +1 | Prefab: firepit [Requer Fogo Aceso]",
                "",
                "--- GRUPO: Table ---",
                "  • Mesa grande               | Conforto: +3 | Prefab: table_big",
                "  • Mesa A                    | Conforto: +1 | Prefab: table_a",
                "  • Mesa B                    | Conforto: +1 | Prefab: table_b",
                ""
            }, lines.SkipWhile(line => !line.StartsWith("--- GRUPO")));

            // After one export, later world loads in the same session leave the deleted list
            // unwritten.
            File.Delete(listPath);
            scene.Awake();
            Assert.False(File.Exists(listPath));
        }

        public void Dispose()
        {
            Unload();
        }

        // Loads the plug-in as the host does, with the given settings written into its .cfg first.
        private void Load(string settings = null)
        {
            Unload();
            // The expected texts use a decimal point, so numbers must not depend on the machine's
            // culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Paths.ConfigPath = _configFolder;
            if (settings != null)
            {
                Directory.CreateDirectory(_configFolder);
                File.WriteAllText(ConfigFilePath, settings);
            }
            _plugin = new PitConfortavelPlugin();
            CallUnityMessage("Awake");
            Localization.instance = new Localization();
        }

        private void Unload()
        {
            if (_plugin != null)
            {
                CallUnityMessage("OnDestroy");
                _plugin = null;
            }
        }

        private void CallUnityMessage(string name)
        {
            // Awake and OnDestroy are private, so they are found by reflection with non-public
            // instance flags.
            typeof(PitConfortavelPlugin).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_plugin, null);
        }

        private static GameObject Prefab(string prefabName, string name, int comfort,
            Piece.ComfortGroup group = Piece.ComfortGroup.None, bool fire = false)
        {
            GameObject prefab = new GameObject(prefabName);
            Piece piece = prefab.AddComponent<Piece>();
            piece.m_name = name;
            piece.m_comfort = comfort;
            piece.m_comfortGroup = group;
            piece.m_comfortObject = fire ? new GameObject(prefabName + "_fire") : null;
            return prefab;
        }

        private static Piece PlacedPiece(Vector3 spot, float metresAway, int comfort = 1)
        {
            Piece piece = Prefab("piece", "Peça", comfort).GetComponent<Piece>();
            // The offset is along x only, so the distance to spot equals metresAway. The piece
            // stays in the world's list for the rest of the run.
            piece.Place(new Vector3(spot.x + metresAway, spot.y, spot.z));
            return piece;
        }

        private static Piece[] NearbyComfort(Vector3 point) => SE_Rested.GetNearbyComfortPieces(point).ToArray();

        private static string HudText(GameObject prefab)
        {
            Hud hud = new Hud();
            hud.SetupPieceInfo(prefab?.GetComponent<Piece>());
            return hud.m_pieceDescription.text;
        }
    }
}
