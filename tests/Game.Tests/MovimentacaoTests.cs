/*
 * Checks that Movimentacao moves its object at 5 units per second while a key is held: W for 1 s
 * gives y = 5, then A for 0.5 s gives x = -2.5.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Part 002: Movimentacao moves its object at its speed while a key is held.
    /// </summary>
    [Collection("Game")]
    public class MovimentacaoTests
    {
        [Fact]
        public void HoldingWForOneSecondMovesFiveUnitsUp()
        {
            var player = new GameObject("Player");
            player.AddComponent<Movimentacao>();
            Input.SetKey(KeyCode.W, true);
            PlayerLoop.RunSeconds(1);
            Input.SetKey(KeyCode.W, false);
            Input.SetKey(KeyCode.A, true);
            PlayerLoop.RunSeconds(0.5f);
            Input.SetKey(KeyCode.A, false);
            Object.DestroyImmediate(player);

            // Positions are compared to 3 decimal places.
            Assert.Equal(5, player.transform.position.y, 3);
            Assert.Equal(-2.5f, player.transform.position.x, 3);
        }
    }
}
