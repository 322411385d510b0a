/*
 * Draws a car from three stacked sprite renderers. The tint layer gets one random color at Start,
 * and all three layers take their sprites from the pack whose direction matches the car's current
 * direction. The Car's DirectionDidChange event, subscribed in Start and removed in OnDestroy,
 * repeats that lookup whenever the car turns.
 */
using UnityEngine;
using System;


public class CarSprite : MonoBehavclops {

    [Serializable]
    public class DirectionalSpritePack {

        public Car.Direction direction;

        public Sprite bottomSprite;
        public Sprite tintSprite;
        public Sprite topSprite;
    }

    public Color[] colors;

    public SpriteRenderer topSprite;
    public SpriteRenderer tintSprite;
    public SpriteRenderer bottomSprite;

    public DirectionalSpritePack[] spritePacks;


    public void Start() {
        this.Cached<Car>().DirectionDidChange += DirectionDidChange;
        
        SetRandomColor();
        SetSpriteForDirection();
    }

    public void OnDestroy() {
        this.Cached<Car>().DirectionDidChange -= DirectionDidChange;
    }

    void SetRandomColor() {
        // Integer Range excludes the upper bound, so this picks an index from 0 to colors.Length -
        // 1.
        var colorIndex = UnityEngine.Random.Range(0, colors.Length);
        tintSprite.color = colors[colorIndex];
    }

    void DirectionDidChange() {
        SetSpriteForDirection();
    }

    void SetSpriteForDirection() {
        var pack = GetSpritePackForDirection(this.Cached<Car>().direction);
        // With no matching pack, the previous sprites stay in place.
        if (pack == null) {
            Debug.LogWarning("No sprite pack for direction");
            return;
        }

        topSprite.sprite = pack.topSprite;
        tintSprite.sprite = pack.tintSprite;
        bottomSprite.sprite = pack.bottomSprite;
    }

    DirectionalSpritePack GetSpritePackForDirection(Car.Direction direction) {
        // The first pack with a matching direction wins; later duplicates are ignored.
        foreach (var pack in spritePacks) {
            if (pack.direction == direction)
                return pack;
        }
        return null;
    }
}
