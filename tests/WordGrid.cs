using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Reads the word search's grid off the screen and drags over words, as a player would.</summary>
static class WordGrid
{
    public static List<Transform> Letters()
    {
        return Game.Resolve("Word").Cast<Transform>().Where(t => t.name == "letter(Clone)").ToList();
    }

    /// <summary>Each place the word reads along a row or a column: its first and last letter.</summary>
    public static List<(Transform first, Transform last)> Places(string word)
    {
        List<Transform> letters = Letters();
        float left = letters.Min(t => t.position.x), bottom = letters.Min(t => t.position.y);
        var grid = letters.ToDictionary(t => ((int)Math.Round((t.position.x - left) / 50), (int)Math.Round((t.position.y - bottom) / 50)));
        var places = new List<(Transform, Transform)>();
        foreach (var start in grid.Keys)
            foreach (var (dx, dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
            {
                int i = 0;
                Transform cell = null;
                while (i < word.Length && grid.TryGetValue((start.Item1 + dx * i, start.Item2 + dy * i), out cell) && cell.GetComponent<Text>().text == word[i].ToString())
                    i++;
                if (i == word.Length)
                    places.Add((grid[start], cell));
            }
        return places;
    }

    public static string Drag(Transform from, Transform to)
    {
        return Game.Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from.position.x, from.position.y, to.position.x, to.position.y));
    }

    /// <summary>Drags over each place of a listed word until the HUD strikes it; reversed, from its last letter.</summary>
    public static bool Find(string item, bool reversed)
    {
        string word = Game.Resolve("HOInterface/panel/" + item).GetComponent<Text>().text.ToUpper();
        foreach (var (first, last) in Places(word))
        {
            if (reversed)
                Drag(last, first);
            else
                Drag(first, last);
            Game.Do("wait 0.1");
            if (Game.Resolve("HOInterface/panel/" + item) == null)
                return true;
        }
        return false;
    }
}
