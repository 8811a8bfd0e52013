/*
 * Hides every child City at start, then each AddRandomCity call picks a random city whose inited
 * flag is false, initializes it and shows it, returning null once the call count reaches the child
 * count.
 */
using UnityEngine;

public class PanelMap : MonoBehaviour {

    int inited = 0;

    City[] cities;

    public static PanelMap instance;

    void Start()
    {
        instance = this;

        inited = 0;

        cities = GetComponentsInChildren<City>();

        foreach (var c in cities)
            c.gameObject.SetActive(false);

        Story.onEvent(1);
    }

    public City AddRandomCity()
    {
        // Once the counter reaches cities.Length, this returns null before the retry loop below
        // can run.
        if (inited >= cities.Length)
            return null;
        inited++;

        int index;

        do
        {
            index = Random.Range(0, cities.Length);
        } while (cities[index].inited);

        var c = cities[index];

        c.Init();
        c.gameObject.SetActive(true);

        return c;
    }
}
