/*
 * Parses a text asset into digit-grid patterns at Start. On request, it instantiates the
 * collectables of one randomly chosen pattern at a position. Each digit picks a prefab from
 * Collectables, and zero or any non-digit leaves the cell empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CollectableSpawner : MonoBehaviour
{
    public Collectable[] Collectables;
    public TextAsset SpawnConfigurations;
    public float SpaceBetweenSpawns = 2;

    private List<int[][]> _configurations;

    private void Awake()
    {
        _configurations = new List<int[][]>();
    }

    void Start ()
    {
        var text = SpawnConfigurations.text;
        // Blank lines split patterns; lines may end in CRLF or LF.
        var configs = text.Split(new string[] { "\r\n\r\n", "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var config in configs)
        {
            var lines = config.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            var intConfig = new int[lines.Length][];
            for (int i = 0; i < lines.Length; i++)
            {
                intConfig[i] = new int[lines[i].Length];
                for (int j = 0; j < lines[i].Length; j++)
                {
                    // GetNumericValue returns -1 for non-digits, so letters or spaces become empty
                    // cells.
                    intConfig[i][j] = (int)Char.GetNumericValue(lines[i][j]);
                }
            }
            _configurations.Add(intConfig);
        }
    }

    /// <summary>
    /// Needs Start to have parsed at least one pattern; digit d maps to Collectables[d - 1], so no
    /// digit may exceed Collectables.Length.
    /// </summary>
    public List<Collectable> SpawnRandomConfiguration(Vector2 pos)
    {
        var collectables = new List<Collectable>();
        int[][] config = _configurations[UnityEngine.Random.Range(0, _configurations.Count)];
        
        for (int i = 0; i < config.Length; i++)
        {
            for (int j = 0; j < config[i].Length; j++)
            {
                var type = config[i][j];
                if (type < 1)
                    continue;
                
                // Text rows step along x and characters along y: with spacing 2 at (0, 0), rows
                // "01" and "20" put type 1 at (0, 2) and type 2 at (2, 0).
                var spawnPos = new Vector2(pos.x + i * SpaceBetweenSpawns, pos.y + j * SpaceBetweenSpawns);
                Collectable collectable = Instantiate(Collectables[type - 1], spawnPos, Quaternion.identity) as Collectable;
                collectables.Add(collectable);
            }
        }

        return collectables;
    }
}
