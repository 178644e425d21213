// Shows the player's car chosen in the menu ("SelectedCar"), hides the others, and paints it with the paint
// chosen there ("SelectedColor") from that car's sprites.
using UnityEngine;

public class VehicleRenderers : MonoBehaviour
{
    public TransformCarController[] cars;   // the player's cars "01" to "07"

    void Awake()
    {
        string selected = PlayerPrefs.GetString("SelectedCar", "01");
        int chosen = int.Parse(selected) - 1;
        for (int i = 0; i < cars.Length; i++)
            cars[i].gameObject.SetActive(i == chosen);
        cars[chosen].GetComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>(selected)[int.Parse(PlayerPrefs.GetString("SelectedColor", "0"))];
    }
}
