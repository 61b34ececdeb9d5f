/*
 * A tile the player can stand on. On landing, it reparents the player to its container and then
 * centres the player or clamps them inside the sprite's width; it raises an event when the player
 * leaves. Each frame it compares x with the previous frame to switch the sign sprites, and once
 * after every enable it mirrors itself to match its parent's scale. Awake builds a hidden white
 * copy of the sprite that PlayFlash shows for 0.1 seconds, and Init can spawn a pooled coin or
 * rocket on top.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using System;

public class PlatformScript : ZoiTileScript
{
    public bool isActive = true;
    public int size = 2;
    public bool destroyAfterPlayerLeaves;

    public bool centerPlayer;
    public bool isParty;

    public bool stopOnJumpOn;

    public SpriteRenderer[] signs;
    public Sprite leftSign;
    public Sprite rightSign;
    public Sprite stoppedSign;

    Vector2 prevPosition;
    bool flipUpdated;

    private float maxMovementDetection = .5f;
    private float minMovementDetection = .02f;

    public Action<PlatformScript> EventOnPlayerLeavesPlatform;

    public GameObject model;
    private GameObject whiteEffectContainer;

    protected override void Awake()
    {
        base.Awake();
        // A white copy is built only when no whiteSprite is assigned and a model exists. It sits
        // one unit nearer on z, uses the shared white material, and stays hidden until PlayFlash.
        if (whiteSprite == null && model != null)
        {
            var material = Global.Instance.platformWhiteEffectMaterial;

            whiteEffectContainer = new GameObject();
            whiteEffectContainer.transform.SetParent(model.transform.parent);
            whiteEffectContainer.transform.position = model.transform.position + new Vector3(0, 0, -1);
            whiteEffectContainer.transform.localScale = model.transform.localScale;
            
            var originSprite = flashSprite != null ? flashSprite : mainSprite;
            var whiteSpriteGO = Instantiate(originSprite.gameObject, originSprite.transform.position, originSprite.transform.rotation);
            whiteSpriteGO.transform.SetParent(whiteEffectContainer.transform, false);
            whiteSpriteGO.transform.position = originSprite.transform.position + new Vector3(0, 0, -1);

            var sprite = whiteSpriteGO.GetComponent<SpriteRenderer>();
            sprite.material = material;
            
            whiteEffectSprites.Add(sprite);
            sprite.gameObject.SetActive(false);
            // When the copy comes from flashSprite, whiteSprite stays null, so UpdateSprites does
            // not replace its sprite with the skin sprite.
            if (flashSprite == null)
            {
                whiteSprite = sprite;
            }
        }
    }

    void UpdateSprites()
    {
        if (!spriteDependsOnSkin)
            return;

        // The skin picks the sprite by platform size and applies it to both the main and the white
        // sprite.
        var sprite = SkinsManager.Instance.ConfigurationManager.GetSkinConfiguration().GetPlatformSprite(size);
        mainSprite.sprite = sprite;
        if (whiteSprite != null)
            whiteSprite.sprite = sprite;
    }

    


    public override void Init(int direction)
    {
        base.Init(direction);
        SetActive(isActive);
        Init();
    }

    public bool spawnCoin;
    GameObject itemInstance;

    public virtual void Init()
    {
        // Any earlier item is returned to the pool first, so calling Init again does not stack
        // items.
        if(itemInstance != null)
        {
            PoolManager2.ReturnToPoolOrDestroy(itemInstance);
            itemInstance = null;
        }
        if (spawnCoin)
        {
            float probability = UnityEngine.Random.value;
            // The coin is rolled first. Only if it fails is the rocket rolled, and the rocket also
            // needs more than 10 seconds since the last one; that timestamp is shared through
            // GameStateManager.
            if (probability <= GameStateManager.Instance.CoinsIngameProbability)
            {
                itemInstance = PoolManager2.Spawn(Global.Instance.coinPrefab);
                itemInstance.transform.SetParent(this.transform);
                itemInstance.transform.localPosition = model.transform.localPosition;
            }
            else if(UnityEngine.Random.value <= GameStateManager.Instance.BonusBoxIngameProbability && Time.time - GameStateManager.Instance.BonusBoxTime > 10)
            {
                itemInstance = PoolManager2.Spawn(Global.Instance.rocketPrefab);
                itemInstance.transform.SetParent(this.transform);
                itemInstance.transform.localPosition = model.transform.localPosition;
                GameStateManager.Instance.BonusBoxTime = Time.time;
            }
        }
    }
    

    void OnEnable()
    {
        // Resetting prevPosition on enable keeps a reused pooled platform from reading its
        // relocation as movement.
        prevPosition = transform.position;
        flipUpdated = false;
        UpdateSprites();
    }

    void SetFlip(bool flip)
    {
        Vector3 scale = transform.localScale;
        if (flip)
        {
            scale.x = Mathf.Abs(scale.x) * -1;
        }
        else
        {
            scale.x = Mathf.Abs(scale.x);
        }
        transform.localScale = scale;
        flipUpdated = true;
    }

   
    public override void OnPlayerJumpOn(GameObject player)
    {
        // Captured before base.OnPlayerJumpOn runs, so a first landing can be told apart from
        // later ones.
        bool jumpedBefore = playerJumpedOn;
        player.transform.SetParent(container.transform);
        if (stopOnJumpOn)
            LeanTween.cancel(this.gameObject);

        base.OnPlayerJumpOn(player);

        var scaloni = player.GetComponent<ScaloniMovementController>();
        if(scaloni != null)
        {
            scaloni.destroyCurrentPlatformOnJump = destroyAfterPlayerLeaves;
            scaloni.currentPlatform = this;
        }
        

        if (centerPlayer && isParty && scaloni)
        {
            scaloni.MoveToPlatformCenter(jumpedBefore == false);
        }
        else if (centerPlayer)
        {
            LeanTween.moveLocalX(player, 0, (stopOnJumpOn ? 0.25f : 0.75f));
        }
        else
        {

            Vector3 playerPosition = player.transform.localPosition;
            // The limit is half of the sprite's scaled width minus 0.1. With bounds 4 wide and
            // scale 1, it is 1.9, so a player at local x 2.5 is tweened to 1.9 over 0.1 seconds.
            float limit = (mainSprite.bounds.size.x * Mathf.Abs(mainSprite.transform.lossyScale.x) / 2) - 0.1f;
            if(Mathf.Abs(playerPosition.x) > limit)
            {
                LeanTween.moveLocalX(player, limit * Mathf.Sign(playerPosition.x), 0.1f);
            }
        }
    }

    public void SetActive(bool active)
    {
        if(death != null)
        {
            death.SetActive(active);
        }
    }

    public virtual void OnPlayerLeavesPlatform(GameObject player)
    {
        

        if (EventOnPlayerLeavesPlatform != null)
            EventOnPlayerLeavesPlatform(this);
    }

    void Update()
    {

        // A drop in x between 0.02 and 0.5 calls OnMovingRight, and a rise in that range calls
        // OnMovingLeft. Jumps of 0.5 or more are ignored, and tiny nonzero changes keep the
        // current sign; for example, x going from 1.0 to 0.9 calls OnMovingRight.
        float changePos = transform.position.x - prevPosition.x;
        if (changePos < -minMovementDetection)
        {
            if (changePos > -maxMovementDetection)
            {
                OnMovingRight();
            }
        }
        else if (changePos > minMovementDetection)
        {
            if (changePos < maxMovementDetection)
            {
                OnMovingLeft();
            }
        }
        else if(changePos == 0)
        {
            OnStop();
        }
        prevPosition = transform.position;

        if (!flipUpdated)
        {
            // This runs only until SetFlip sets flipUpdated, so the platform copies its parent's
            // mirroring once per enable.
            bool parentFlip = this.transform.parent.lossyScale.x < 0;
            SetFlip(parentFlip);
        }
    }

    public virtual void OnMovingLeft()
    {
        if(signs != null)
        {
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i].sprite = leftSign;
            }
        }
    }

    public virtual void OnMovingRight()
    {
        if (signs != null)
        {
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i].sprite = rightSign;
            }
        }
    }

    public virtual void OnStop()
    {
        if (signs != null)
        {
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i].sprite = stoppedSign;
            }
        }
    }

    public virtual void SetSignEnabled(bool enabled)
    {
        if (signs != null)
        {
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i].enabled = enabled;
            }
        }
    }

    public bool spriteDependsOnSkin;

    private List<SpriteRenderer> whiteEffectSprites = new List<SpriteRenderer>();

    public override void PlayFlash()
    {
        base.PlayFlash();
        if (whiteEffectContainer == null)
            return;

        for(int i = 0; i < whiteEffectSprites.Count; ++i)
        {
            var sprite = whiteEffectSprites[i];
            sprite.gameObject.SetActive(true);
        }
        // The timer is tied to the white container; after 0.1 seconds it hides every white sprite
        // again.
        LeanTween.delayedCall(whiteEffectContainer, 0.1f, (obj) => {
            for (int i = 0; i < whiteEffectSprites.Count; ++i)
            {
                var sprite = whiteEffectSprites[i];
                sprite.gameObject.SetActive(false);
            }

        });
    }
}
