using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the object that holds the planets; everything it controls is found under it by name or
/// type, active or not.
/// </summary>
public class PlanetsController : MonoBehaviour
{
    // Pad k is where level k + 1 starts, so the pads are kept in hierarchy order.
    public List<Transform> GetLaunchPads()
    {
        List<Transform> launchPads = new List<Transform>();
        foreach (Launchpad pad in GetComponentsInChildren<Launchpad>(true))
        {
            launchPads.Add(pad.transform);
        }
        return launchPads;
    }

    public List<FocusOnPlanet> GetFocalPoints()
    {
        return new List<FocusOnPlanet>(GetComponentsInChildren<FocusOnPlanet>(true));
    }

    public void TogglePlanet(string[] names, bool value)
    {
        foreach (string planetName in names)
        {
            FindBody(planetName).gameObject.SetActive(value);
        }
    }

    // Only the planet's own station is switched, not the station of a moon under it.
    public void ToggleStation(string planetName, bool value)
    {
        FindBody(planetName).Find("Station").gameObject.SetActive(value);
    }

    public void ResetAllStation()
    {
        foreach (Station station in GetComponentsInChildren<Station>(true))
        {
            station.gameObject.SetActive(true);
            station.rocketLanded = false;
            station.GetComponent<SpriteRenderer>().color = Color.white;
        }
    }

    // Each named body's field lines are shown or hidden and scaled to the number given with it.
    public void FieldLines(Dictionary<string, float> planetNames, bool value)
    {
        foreach (KeyValuePair<string, float> planet in planetNames)
        {
            Transform fieldLines = FindBody(planet.Key).Find("FLines");
            fieldLines.localScale = Vector3.one * planet.Value;
            fieldLines.gameObject.SetActive(value);
        }
    }

    public void DeactivateFieldLines()
    {
        foreach (FLines fieldLines in GetComponentsInChildren<FLines>(true))
        {
            fieldLines.gameObject.SetActive(false);
        }
    }

    public void DisableFocusOnPlanet()
    {
        foreach (FocusOnPlanet planet in GetFocalPoints())
        {
            planet.focus = false;
        }
    }

    public void ToggleLaunchpads(bool value)
    {
        foreach (Transform pad in GetLaunchPads())
        {
            pad.gameObject.SetActive(value);
        }
    }

    // Moons sit under their planets, so bodies are searched for through the whole hierarchy.
    Transform FindBody(string bodyName)
    {
        foreach (Transform body in GetComponentsInChildren<Transform>(true))
        {
            if (body.name == bodyName)
            {
                return body;
            }
        }
        return null;
    }
}
