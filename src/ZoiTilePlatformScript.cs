/*
 * A tile that carries the player: on landing it parents the player to itself and slides the player
 * to local x 0 over one second.
 */
using DarkTonic.MasterAudio;
using GAF.Assets;
using UnityEngine;

public class ZoiTilePlatformScript : ZoiTileScript
{
    public override void Init(int direction)
    {
        base.Init(direction);
    }

    public override void OnPlayerJumpOn(GameObject player)
    {
        base.OnPlayerJumpOn(player);
        player.transform.SetParent(transform);
        LeanTween.moveLocalX(player, 0f, 1f);
    }
}
