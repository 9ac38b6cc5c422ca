/*
 * Each frame, writes one game value into a UI Text, as chosen by mode: currency, net power, lives,
 * or the target shape.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinkIntToUIText : MonoBehaviour
{

    public enum Mode { POWER, MONEY, HEALTH, TARGET }

    public Text uiText;
    public Mode mode;

    // Update is called once per frame
    void Update()
    {
        // The managers set their static instance in Awake and clear it in OnDestroy, so the text
        // stays unchanged until all of them exist.
        if (uiText != null && StoreManager.instance != null && PowerManager.instance != null && GameplayManager.instance != null && GridManager.instance != null)
        {
            switch (mode)
            {
                case Mode.MONEY:
                    uiText.text = string.Format("{0}", StoreManager.instance.availableCurrency);
                    break;
                case Mode.POWER:
                    uiText.text = string.Format("{0}", PowerManager.instance.availableNetPower);
                    break;
                case Mode.HEALTH:
                    uiText.text = string.Format("{0}", GameplayManager.instance.lives);
                    break;
                case Mode.TARGET:
                    uiText.text = string.Format("TARGET: {0}", GridManager.instance.doomsdayWave.target.targetShape.ToString());
                    break;
                default:
                    // Only reached for a value outside the four named modes; it stops all further
                    // updates.
                    this.enabled = false;
                    break;
            }
        }
    }
}
