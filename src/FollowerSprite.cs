/*
 * Each time the object is enabled, picks one color set at random from colorses. It paints the head
 * and both hands with one color, the body with another and both feet with a third.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class FollowerSprite : MonoBehavclops {
    
    [Serializable]
    public class Colors {
        public Color headAndHands = Color.white;
        public Color body = Color.white;
        public Color feet = Color.white;
    }
    
    public Colors[] colorses;

    [Header("Sprite Refs")]
    public SpriteRenderer head;
    public SpriteRenderer body;
    public SpriteRenderer leftHand;
    public SpriteRenderer rightHand;
    public SpriteRenderer leftFoot;
    public SpriteRenderer rightFoot;

    private Colors _colors;
    
    public void OnEnable() {

        // colorses must hold at least one entry; with an empty array, index 0 is out of range.
        _colors = colorses[Random.Range(0, colorses.Length)];
        
        head.color = _colors.headAndHands;
        
        body.color = _colors.body;
        
        leftHand.color = _colors.headAndHands;
        rightHand.color = _colors.headAndHands;

        leftFoot.color = _colors.feet;
        rightFoot.color = _colors.feet;

    }
    
}
