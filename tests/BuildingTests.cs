/*
 * Checks the building lookups, the circular building menu built from the available buildings, and
 * the random colour picker. Each test starts its own play scene through Scene.Play, and the colour
 * test seeds Unity's random generator so its draws repeat from run to run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests
{
    [Fact]
    public void SpawnMenuReplacesTheEntriesWithOnePerBuildingOnTheCircle()
    {
        Scene scene = Scene.Play();
        Transform menu = UnityUiRoot.Instance.BuildingInProvinceCircularMenu.transform;
        scene.Buildings.SpawnMenu();
        Transform first = menu.GetChild(0);
        // A second spawn must replace the entries, not add to them: the count stays at the two
        // available buildings and the first child is a new object.
        scene.Buildings.SpawnMenu();

        Assert.Equal(2, menu.childCount);
        Assert.NotSame(first, menu.GetChild(0));
        for (int i = 0; i < 2; i++)
        {
            Transform entry = menu.GetChild(i);
            Assert.Same(scene.Buildings.AvailableBuildings[i], entry.GetComponent<UiCircleBuildingAtProvince>().Building);
            Assert.Equal(scene.Buildings.AvailableBuildings[i].BuildingId, entry.GetComponent<Text>().text);
            Assert.Equal(Vector3.one, entry.localScale);
            Assert.False(entry.gameObject.activeSelf);
        }
        // With two entries on a radius of 100, the first sits straight above the centre and the
        // second straight below; the second is compared to three decimal places to leave room for
        // float error.
        Assert.Equal((0f, 100f), (menu.GetChild(0).localPosition.x, menu.GetChild(0).localPosition.y));
        Assert.Equal(-100f, menu.GetChild(1).localPosition.y, 3);
    }

    [Fact]
    public void LookupsReturnTheFirstMatchOrNull()
    {
        Scene scene = Scene.Play();
        ProvinceBuilding second = new ProvinceBuilding { BuildingId = "FACTORY" };
        scene.Buildings.AvailableBuildings.Add(second);

        // The list's first entry and the added one share the id FACTORY, so the earlier one must
        // win; an unknown id or a missing effect type gives null.
        Assert.Same(scene.Buildings.AvailableBuildings[0], scene.Buildings.GetBuilding("FACTORY"));
        Assert.Null(scene.Buildings.GetBuilding("NOBODY"));
        Assert.Same(scene.Buildings.EffectSettings[0], scene.Buildings.GetEffectSettings(ProvinceBuildingEffectType.MONEY));
        Assert.Null(scene.Buildings.GetEffectSettings(ProvinceBuildingEffectType.RESOURCES));
    }

    [Fact]
    public void RandomColourComesFromThePaletteAndDiffersFromTheGivenOne()
    {
        UnityEngine.Random.InitState(3);
        Color given = new Color(0.2f, 0.4f, 0.6f);
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 500; i++)
        {
            Color color = RandomColors.Instance.SetRandomColor(given);
            seen.Add(color.ToString());
            Assert.False(Mathf.Abs(color.r - given.r) < .1 && Mathf.Abs(color.g - given.g) < .1 && Mathf.Abs(color.b - given.b) < .1);
            foreach (float channel in new[] { color.r, color.g, color.b })
            {
                // Every channel must be a multiple of 0.2 between 0 and 0.8, so at most 5 × 5 × 5
                // = 125 palette colours exist; more than 100 distinct ones in 500 draws shows the
                // draws spread over most of them.
                Assert.Equal(0, channel * 5 - (float)System.Math.Round(channel * 5), 3);
                Assert.InRange(channel, 0, 0.81f);
            }
        }
        Assert.True(seen.Count > 100);
    }
}
