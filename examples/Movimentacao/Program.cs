using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds W for one second of game time on an object that carries Movimentacao, then prints where
/// the object went.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var player = new GameObject("Player");
        player.AddComponent<Movimentacao>();

        Input.SetKey(KeyCode.W, true);
        PlayerLoop.RunSeconds(1);
        Input.SetKey(KeyCode.W, false);

        Vector3 position = player.transform.position;
        System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Player at ({0:0.00}, {1:0.00}, {2:0.00})", position.x, position.y, position.z));
    }
}
