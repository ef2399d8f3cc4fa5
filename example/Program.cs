// Example host: plays the parts of BepInEx, Unity and the game around the plug-in, so that each
// of its jobs runs from a command. Usage: dotnet run --project example -- <game folder> <pieces file>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx;
using PitConfortavel;
using UnityEngine;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <game folder> <pieces file>");
    return 1;
}

// The loader creates the plug-in and Unity calls its private Awake.
Paths.ConfigPath = Path.Combine(args[0], "BepInEx", "config");
PitConfortavelPlugin plugin = new PitConfortavelPlugin();
CallUnityMessage(plugin, "Awake");
Localization.instance = new Localization();

// Each line: prefab;name;comfort;group;fire;x;y;z
ZNetScene scene = new ZNetScene();
Dictionary<Piece, (string Prefab, Vector3 Position)> placed = new Dictionary<Piece, (string, Vector3)>();
foreach (string line in File.ReadAllLines(args[1]))
{
    if (string.IsNullOrWhiteSpace(line))
    {
        continue;
    }

    string[] fields = line.Split(';');
    GameObject prefab = new GameObject(fields[0]);
    Piece piece = prefab.AddComponent<Piece>();
    piece.m_name = fields[1];
    piece.m_comfort = int.Parse(fields[2], CultureInfo.InvariantCulture);
    piece.m_comfortGroup = Enum.Parse<Piece.ComfortGroup>(fields[3]);
    piece.m_comfortObject = fields[4] == "yes" ? new GameObject(fields[0] + "_fire") : null;
    Vector3 position = new Vector3(ParseFloat(fields[5]), ParseFloat(fields[6]), ParseFloat(fields[7]));
    piece.Place(position);
    placed[piece] = (fields[0], position);
    scene.m_prefabs.Add(prefab);
}

// A world loads once every prefab is known.
scene.Awake();

// Build mode: each piece selected in turn.
Hud hud = new Hud();
foreach (GameObject prefab in scene.m_prefabs)
{
    hud.SetupPieceInfo(prefab.GetComponent<Piece>());
    Console.WriteLine($"--- HUD: {prefab.name}");
    Console.WriteLine(hud.m_pieceDescription.text);
}

PrintNearbyComfort("with the plug-in");
// Unity calls OnDestroy when the game quits.
CallUnityMessage(plugin, "OnDestroy");
PrintNearbyComfort("after the plug-in is unloaded");
return 0;

void PrintNearbyComfort(string when)
{
    Vector3 player = new Vector3(0f, 0f, 0f);
    Console.WriteLine($"--- Comfort pieces near the player at 0,0,0, {when}:");
    foreach (Piece piece in SE_Rested.GetNearbyComfortPieces(player))
    {
        Console.WriteLine($"  {placed[piece].Prefab}: {Vector3.Distance(player, placed[piece].Position):0.#} m");
    }
}

static float ParseFloat(string text) => float.Parse(text, CultureInfo.InvariantCulture);

static void CallUnityMessage(object target, string name)
{
    target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
}
