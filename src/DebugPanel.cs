/*
 * Debug menu that clones three template toggles into lists of scene styles, weapons and maps,
 * marking the current choices as on. Listeners track one selected scene, one selected weapon and
 * up to three maps. OK saves the weapon and scene style, stores the map choice in a static list,
 * closes the panel and loads the chosen scene. Home only closes the panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel : EffectWidget
{
    /// <summary>
    /// Static, so it outlives the panel. After OK it holds exactly three maps or is empty.
    /// </summary>
    public static List<MapTemplate> lis_MapTemp = new List<MapTemplate>();
    public Toggle item_Scene;
    public Toggle item_Weapon;
    public Toggle item_Map;
    public Button btn_OK;
    public Button btn_Home;

    private Toggle Select_Scene;
    private Toggle Select_Weapon;
    private List<Toggle> lis_SelectMap = new List<Toggle>();
    protected override void SuperOnAwake()
    {
        // Index into lis_SceneStyle; the toggle at that index starts on.
        int signGoods = GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle);
        for (int i = 0; i < GameSetting.Instance.lis_SceneStyle.Count; i++)
        {
            var item = Instantiate(item_Scene, item_Scene.transform.parent);
            item.gameObject.SetActive(true);
            // The index is stored as the name so the OK handler can parse it back.
            item.name = i.ToString();
            MTUtils.FindComponent<Text>(item.gameObject, "Label").text = GameSetting.Instance.lis_SceneStyle[i].SceneStyleName;
            if (signGoods == i)
            {
                item.isOn = true;
                Select_Scene = item;
            }
            else
            {
                item.isOn = false;
            }
            item.onValueChanged.AddListener(b => {
                if (b)
                {
                    Select_Scene = item;
                }
            });
        }
        var useGoods = GoodsManager.GetUseGoods(GoodsType.Weapon,"98k");
        for (int i = 0; i < GameArchives.WeaponTemp.Count; i++)
        {
            var item = Instantiate(item_Weapon, item_Weapon.transform.parent);
            item.gameObject.SetActive(true);
            item.name = GameArchives.WeaponTemp[i].key;
            MTUtils.FindComponent<Text>(item.gameObject, "Label").text = GameArchives.WeaponTemp[i].key;
            // The weapon toggle whose key matches the weapon in use starts on.
            if (GameArchives.WeaponTemp[i].key.Equals(useGoods))
            {
                item.isOn = true;
                Select_Weapon = item;
            }
            else
            {
                item.isOn = false;
            }
            item.onValueChanged.AddListener(b => {
                if (b)
                {
                    Select_Weapon = item;
                }
            });
        }
        for (int i = 0; i < GameArchives.MapTemp.Count; i++)
        {
            var item = Instantiate(item_Map, item_Map.transform.parent);
            item.gameObject.SetActive(true);
            item.name = GameArchives.MapTemp[i].key;
            MTUtils.FindComponent<Text>(item.gameObject, "Label").text = GameArchives.MapTemp[i].LevelPrefab;
            // Maps already in the static list start checked and count toward the three-map limit.
            if (lis_MapTemp.Exists(temp=>temp.key.Equals(item.name)))
            {
                item.isOn = true;
                lis_SelectMap.Add(item);
            }
            else
            {
                item.isOn = false;
            }
            // Keeps at most three maps. Setting isOn on the oldest toggle fires its own listener,
            // which removes it before the new one is added. Example: with A, B and C selected,
            // turning on D switches A off and removes it, then adds D, leaving B, C, D.
            item.onValueChanged.AddListener(
                b => {
                if (b)
                {
                    if (lis_SelectMap.Count < 3)
                    {
                        lis_SelectMap.Add(item);
                    }
                    else
                    {
                        lis_SelectMap[0].isOn = false;
                        lis_SelectMap.Add(item);
                    }
                }
                else
                {
                    if (lis_SelectMap.Contains(item))
                    {
                        lis_SelectMap.Remove(item);
                    }
                }
            });
        }
    }
    protected override void SuperOnStart()
    {
        btn_OK.onClick.AddListener(() => {
            lis_MapTemp.Clear();
            GoodsManager.UseGoods(GoodsType.Weapon, Select_Weapon.name);
            PlayerPrefsManager.SetInt("S-SceneStyleChange", 0);
            GoodsManager.SignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle, int.Parse(Select_Scene.name));
            // With fewer than three selected, the list stays empty because it was cleared above.
            if (lis_SelectMap.Count == 3)
            {
                for (int i = 0; i < lis_SelectMap.Count; i++)
                {
                    lis_MapTemp.Add(MapTemplate.Tem(lis_SelectMap[i].name));
                }
            }
            Singleton<PanelManager>.Instance.ClosePanel(this);
            Singleton<PanelManager>.Instance.LoadScene(GameSetting.Instance.lis_SceneStyle[int.Parse(Select_Scene.name)].SceneStyleName);
        });
        btn_Home.onClick.AddListener(() => {
            Singleton<PanelManager>.Instance.ClosePanel(this);
        });
    }
}
