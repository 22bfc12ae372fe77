/*
 * Exposes the MonsterView references for the monsters currently on screen.
 */
using UnityEngine;
using UniRx;

public class DungeonView : ViewBase {
    public MonsterView[] CurrentMonsters;
}
