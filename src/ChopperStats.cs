/*
 * Shows a helicopter's stats by switching the lives and smoke objects on or off, giving the smoke
 * an opaque tint, and sizing one bar sprite per stat.
 */
using UnityEngine;

public class ChopperStats : MonoBehaviour {

    public PackedSprite[] valueSprites;
    public GameObject lifeParent;
    public GameObject smokeParent;
    public SpriteRenderer smokeSprite;
    private float maxValue = 2f;
    private float minValue = 0.5f;

    public void ChangeLivesState(bool state) {
        lifeParent.SetActive(state);
    }
    
    public void SetSmoke(Color color) {
        color.a = 1;
        smokeParent.SetActive(true);
        smokeSprite.color = color;
    }
    public void HideSmoke() {
        smokeParent.SetActive(false);
    }

    public void SetStatValue(ChopperStat stat, float value) {
        int index = (int)stat;
        // The stat's enum value is the index into valueSprites. InverseLerp clamps the value into
        // 0.5 to 2 and maps it to 0 to 1, and doubling gives a width from 0 to 2, so 1.25 gives
        // width 1.
        valueSprites[index].SetSize(Mathf.InverseLerp(minValue, maxValue, value) * 2f, 0.3f); 
        // Shifts the bar by half the gap to the full width of 2, so width 1 gives an offset of
        // -0.5.
        valueSprites[index].SetOffset(new Vector3(( valueSprites[index].width - 2f) * 0.5f, 0, 0));
    }

}
