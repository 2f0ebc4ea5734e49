using UnityEngine;

/// <summary>
/// Movement tester listed on the heal area (DepoQuiHeal.simpleMovimentTester); no code reads it.
/// </summary>
public class SimpleMovimentTester : MonoBehaviour
{
}
