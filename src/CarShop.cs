/*
 * Runs the car shop. InitPanel previews the car saved under "Infantrycar", and each preview
 * rebuilds one row for the car and one slot per CarAttachType. SelectCarDialog and
 * SelectUpgradeDialog fill pick lists with the same ShopCarItem prefab, and PreviewUpgrade puts
 * the picked upgrade into the slot of its type. AddItem hands each row its car and upgrade, and
 * containers are cleared before each rebuild.
 */
using System;
using UnityEngine;

/// <summary>
/// The car shop, as WeaponShop is for guns: the current car with one slot per upgrade type, and
/// dialogs to pick a car or an upgrade.
/// </summary>
public class CarShop : UIElement
{
    public static CarShop Instance { get; private set; }
    public GameObject CarShopPanel;
    public GameObject SelectCarPanel;
    public GameObject SelectCarPanelContainer;
    public GameObject CurrentCarContainer;
    public GameObject UpgradeContainer;
    public GameObject SelectUpgradePanel;
    public GameObject SelectUpgradePanelContainer;
    public GameObject CarItemPrefab;

    void Start()
    {
        Instance = this;
        ClosePanel();
    }

    public override void InitPanel()
    {
        CarShopPanel.SetActive(true);
        // Falls back to the first car when no prefabName matches the saved key, so
        // Lobby.Instance.Cars must not be empty; if several cars match, the last one wins.
        NetworkCar saved = Lobby.Instance.Cars[0];
        foreach (NetworkCar car in Lobby.Instance.Cars)
        {
            if (car.prefabName == PlayerPrefs.GetString("Infantrycar"))
                saved = car;
        }
        PreviewCar(saved);
    }

    public override void ClosePanel()
    {
        CarShopPanel.SetActive(false);
    }

    public void PreviewCar(NetworkCar car)
    {
        SelectCarPanel.SetActive(false);
        SelectUpgradePanel.SetActive(false);
        Clear(CurrentCarContainer);
        Clear(UpgradeContainer);
        // The current-car row gets a null upgrade; rows in the pick dialogs are left unselected,
        // while preview rows are marked Selected.
        AddItem(CurrentCarContainer, car, null).Selected = true;
        foreach (CarAttachType type in Enum.GetValues(typeof(CarAttachType)))
        {
            attachCarItem installed = null;
            // An upgrade counts as installed when the key car.prefabName + type stores its
            // GameObject name; if several match, the last in AllAwalAttachments wins.
            foreach (attachCarItem up in car.AllAwalAttachments)
            {
                if (up.type == type && car.CheckCarUpgradeEqiped(car, up))
                    installed = up;
            }
            ShopCarItem item = AddItem(UpgradeContainer, car, installed);
            // An empty slot shows the type name, e.g. "armor", and keeps EmptyUpgradeType so
            // PreviewUpgrade can still find the slot by type.
            if (!installed)
            {
                item.Name = type.ToString();
                item.EmptyUpgradeType = type;
            }
            item.Selected = true;
        }
    }

    public void SelectCarDialog()
    {
        SelectCarPanel.SetActive(true);
        Clear(SelectCarPanelContainer);
        foreach (NetworkCar car in Lobby.Instance.Cars)
        {
            AddItem(SelectCarPanelContainer, car, null);
        }
    }

    public void SelectUpgradeDialog(NetworkCar car, CarAttachType type)
    {
        SelectUpgradePanel.SetActive(true);
        Clear(SelectUpgradePanelContainer);
        foreach (attachCarItem up in car.AllAwalAttachments)
        {
            if (up.type == type)
                AddItem(SelectUpgradePanelContainer, car, up);
        }
    }

    public void PreviewUpgrade(NetworkCar car, attachCarItem up)
    {
        SelectUpgradePanel.SetActive(false);
        foreach (ShopCarItem item in UpgradeContainer.GetComponentsInChildren<ShopCarItem>())
        {
            // A slot matches by its upgrade's type, or by EmptyUpgradeType when it has no upgrade,
            // so every slot of the picked type is replaced.
            if ((item.Upgrade && item.Upgrade.type == up.type) || (!item.Upgrade && item.EmptyUpgradeType == up.type))
            {
                item.Upgrade = up;
                item.Name = string.Empty;
                item.Selected = true;
                // Start is invoked directly after the fields change, so whatever setup it performs
                // runs again with the new upgrade and the cleared Name.
                item.Start();
            }
        }
    }

    ShopCarItem AddItem(GameObject container, NetworkCar car, attachCarItem up)
    {
        GameObject instance = Instantiate(CarItemPrefab);
        // Passing false keeps the prefab's local layout under the container instead of preserving
        // its world position.
        instance.transform.SetParent(container.transform, false);
        ShopCarItem item = instance.GetComponent<ShopCarItem>();
        item.car = car;
        item.Upgrade = up;
        return item;
    }

    void Clear(GameObject container)
    {
        // The true argument includes inactive rows, so hidden items are destroyed as well.
        foreach (ShopCarItem item in container.GetComponentsInChildren<ShopCarItem>(true))
        {
            Destroy(item.gameObject);
        }
    }
}
