/*
 * HP bar of a hero or an enemy. setHUD takes the spawned HUD object (its Slider is the bar, its
 * Image takes the colour), setHealth sets full and current HP, and damage and healing redraw
 * the bar. _Offset is where the HUD sits above the owner.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// HUDInfo
//===============================================================
public class HUDInfo : MonoBehaviour {
    [Header("- CONFIG -")]
    public Vector3 _Offset = new Vector3(0f, 2f, 0f);

    [HideInInspector]
    public GameObject _GoHUD = null;
    [HideInInspector]
    public long _Health = 0;
    [HideInInspector]
    public long _MaxHealth = 0;

    private Slider _SliderHp = null;
    private Image _ImgBar = null;
    private Color _Color = Color.red;

    //===============================================================
    public void setHUD(GameObject hud) {
        _GoHUD = hud;
        _SliderHp = hud.GetComponentInChildren<Slider>();
        _ImgBar = hud.GetComponentInChildren<Image>();

        SetColor(_Color);
        UpdateHealthBar();
    }

    public void SetColor(Color c) {
        // setHUD 전에 불려도 색을 기억해 둔다.
        _Color = c;
        if (_ImgBar != null) {
            _ImgBar.color = c;
        }
    }

    public void ShowHideSprite(bool show) {
        if (_GoHUD == null) {
            return;
        }

        _GoHUD.SetActive(show);
    }

    //===============================================================
    // HP
    //===============================================================
    public void setHealth(long hp) {
        _MaxHealth = hp;
        _Health = hp;
        UpdateHealthBar();
    }

    public void DamageProcess(long damage) {
        _Health -= damage;
        if (_Health < 0) {
            _Health = 0;
        }
        UpdateHealthBar();
    }

    public void AddHpPoint(int v) {
        _Health += v;
        if (_Health > _MaxHealth) {
            _Health = _MaxHealth;
        }
        UpdateHealthBar();
    }

    public void UpdateHealthBar() {
        if (_GoHUD == null || _SliderHp == null) {
            return;
        }

        _SliderHp.minValue = 0f;
        _SliderHp.maxValue = (float)_MaxHealth;
        _SliderHp.value = (float)_Health;
    }
}
