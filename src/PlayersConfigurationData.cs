/*
 * An editor-created asset holding a set of players and a default local player with id "0".
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayersConfigurationData", menuName = "ScriptableObjects/PlayersConfigurationData", order = 1)]
public class PlayersConfigurationData : ScriptableObject
{
    public PlayerData[] players;
    public PlayerData defaultPlayer = new PlayerData()
    {
        userId = "0",
        userName = "PLAYER",
        isMe = true,
    };
}
