/*
 * On each enable, it assigns the character renderer a sprite chosen at random from
 * characterSprites, including when the object is reused.
 */
using UnityEngine;

public class JesusAngelScript : MonoBehaviour
{
    public SpriteRenderer character;
    public Sprite[] characterSprites;

    private void OnEnable()
    {
        RandomizeCharacter();
    }

    private void RandomizeCharacter()
    {
        // Random.Range with int arguments excludes the upper bound, so every index is valid when
        // the array is not empty.
        int characterIndex = Random.Range(0, characterSprites.Length);

        character.sprite = characterSprites[characterIndex];
    }
}
