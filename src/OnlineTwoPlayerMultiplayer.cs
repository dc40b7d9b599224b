/*
 * Declares no members of its own, so all behavior comes from TwoPlayerEndlessLevel.
 */
using UnityEngine;

public class OnlineTwoPlayerMultiplayer : TwoPlayerEndlessLevel
{
}
