using UnityEngine;

public class ArmorSelectManager : MonoBehaviour
{
    public Armor[] armors;
    /// <summary>
    /// Static so the choice outlives scene loads. It must be a valid index into armors.
    /// </summary>
    public static int selectedArmor;
    public Armor SelectedArmor { get { return armors[selectedArmor]; } }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
