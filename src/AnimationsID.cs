/*
 * Holds animator parameter and state hashes, each computed once by Animator.StringToHash when the
 * class is first used. Callers pass these integers to Animator setters instead of hashing strings
 * on every call. The fields are grouped by the object whose animator uses them, and a hash only
 * matches when its string matches the animator's parameter exactly, case included.
 */
using UnityEngine;

/// <summary>
/// The string decides the match, not the field name: for example, PlayerMove hashes "speed" and
/// ShouldDrill hashes "Drill", so renaming an animator parameter means editing the string here.
/// </summary>
public class AnimationsID
{
    // character
    public static readonly int PlayerMove = Animator.StringToHash("speed");
    public static readonly int PlayerIdle = Animator.StringToHash("idle");
    public static readonly int PlayerAttack = Animator.StringToHash("attack");
    public static readonly int PlayerPushLever = Animator.StringToHash("PushLever");
    public static readonly int PlayerPullLever = Animator.StringToHash("PullLever");
    public static readonly int PlayerCarrying = Animator.StringToHash("Carrying");
    public static readonly int PlayerJumping = Animator.StringToHash("jump");
    public static readonly int PlayerTabletView = Animator.StringToHash("TabletView");
    public static readonly int PlayerAftermath = Animator.StringToHash("Aftermath");
    public static readonly int PlayerHit = Animator.StringToHash("Hit");
    public static readonly int PlayerListening = Animator.StringToHash("listen");

    // Flix
    public static readonly int FlixSpeaking = Animator.StringToHash("IsTalking");
    /// <summary>
    /// This uses the same string as NPCIsMoving, so the two fields hold the same integer and can be
    /// used interchangeably.
    /// </summary>
    public static readonly int FlixMoving = Animator.StringToHash("IsMoving");
    public static readonly int FlixGesture = Animator.StringToHash("Gesture");

    // Lever
    public static readonly int LeverPush = Animator.StringToHash("Push");
    public static readonly int LeverPull = Animator.StringToHash("Pull");

    // Zorg
    public static readonly int ZorgTakeDamage = Animator.StringToHash("TakeDamage");
    public static readonly int ZorgDie = Animator.StringToHash("Die");
    public static readonly int ZorgAttack = Animator.StringToHash("Attack");
    public static readonly int ZorgMove = Animator.StringToHash("Move");

    // NPC
    public static readonly int NPCIsMoving = Animator.StringToHash("IsMoving");
    public static readonly int NPCIsFlying = Animator.StringToHash("Flying");
    public static readonly int NPCIdleIndex = Animator.StringToHash("IdleIndex");

    // Miner
    public static readonly int ShouldDrill = Animator.StringToHash("Drill");
    public static readonly int KeepDrilling = Animator.StringToHash("KeepDrilling");

    // Cube
    public static readonly int CubeConsumed = Animator.StringToHash("Consumed");
    
    // TEC
    public static readonly int TecOpen = Animator.StringToHash("open");

    // Computer screen
    public static readonly int TurnOnComputerScreen = Animator.StringToHash("TurnOn");
    public static readonly int TurnOffComputerScreen = Animator.StringToHash("TurnOff");
    
    // Tablet
    public static readonly int TabletOpen = Animator.StringToHash("Open");
    
    // Tablet on the map (scene selection)
    public static readonly int TabletOpenOnMap = Animator.StringToHash("open");
    /// <summary>
    /// The open hash above uses lowercase "open", the same string and integer as TecOpen, while
    /// TabletOpen hashes "Open", a different value because hashing is case-sensitive.
    /// </summary>
    public static readonly int TabletCloseOnMap = Animator.StringToHash("close");
}
