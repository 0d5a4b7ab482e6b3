/*
 * Runs an armor shop panel that shows the equipped helmet, body armor and neurostimulant in three
 * slot containers, previews a candidate item and draws health, defence and weight bars. InitPanel
 * reads the equipped items from CosmMan into SelectedArmor, rebuilds the slot children from that
 * list and refreshes the totals. PreviewArmor repeats that rebuild, drops the candidate's class
 * from SelectedArmor, puts the candidate into its slot and overlays its gains on the bars.
 * SelectUpgradeArmorDialog lists the CosmMan.Equipments entries of one class, and ClosePanel
 * reapplies the equipped head and body looks through CosmMan.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ArmorShop : UIElement {

	//Main Panel
	public GameObject ArmorShopPanel;
	//armor prefabs and panel
	public GameObject SelectArmorPrefab;
	public GameObject SelectArmorPanel;
	public GameObject SelectArmorPanelContainer;
	public GameObject CurrentArmorContainer;
	public GameObject CurrentBodyArmorContainer;
	public GameObject CurrentNeurostimulantsContainer;
	public ArmorItem UpgradeArmor;
	public cosmeticMan CosmMan;
	public Image HealthIMG;
	public Image DefenceIMG;
	public Image WeigthIMG;
	public Image AddHealthIMG;
	public Image AddDefenceIMG;
	public Image AddWeigthIMG;
	public Text Health;
	public Text AddHealthT;
	public Text Defence;
	public Text AddDefenceT;
	public Text Height;
	public Text AddWeighthT;
	/// <summary>
	/// Working list of items counted in the totals; GetCurrentArmor refills it, and PreviewArmor
	/// trims it to exclude the previewed class.
	/// </summary>
	public List<ArmorItem> SelectedArmor = new List<ArmorItem>();
	public UnityEngine.UI.Text HeadArmorT;
	public UnityEngine.UI.Text BodyArmorT;
	public UnityEngine.UI.Text FeetArmorT;
	public UnityEngine.UI.Text NeuroT;
	public UnityEngine.UI.Text PowerT;
	private int AddHealth;
	private int AddDefence;
	private int AddWeigth;
	/// <summary>
	/// Set in Start, so reads before Start see null.
	/// </summary>
	public static ArmorShop Instance {get; private set;}
	void Start()
	{
		Instance = this;
		// Start hides the panel this way, which also reapplies the equipped head and body looks.
		ClosePanel ();
		if (Lang.Selected == Language.RU)
		{
			PowerT.text = Lang.PowerRU;
			
		}
	}
	public override void InitPanel()
	{
		ArmorShopPanel.SetActive (true);
		GetCurrentArmor ();
		SelectArmorPanel.SetActive (false);
		FillArmorSlots (SelectedArmor);
		UpdateTotalArmorParam (SelectedArmor);
		// Passing null leaves the added-stat texts empty and the overlay bars at zero.
		UpdateUpgradeParams (null);
		PlayerStats.Instance.DemoPlayer.SetActive (true);
		if (Lang.Selected == Language.RU)
		{
			HeadArmorT.text = Lang.HeadArmorRU;
			BodyArmorT.text = Lang.BodyArmorRU;
			FeetArmorT.text = Lang.FeetArmorRU;
			NeuroT.text = Lang.NeuroStimulantsRU;
		}
	}
	public override void UpdateInfo()
	{
		
	}
	/// <summary>
	/// Takes out the entries of one class so the totals cover only the other slots while that class
	/// is being previewed.
	/// </summary>
	public void DeleteSelectedArmorTypeFromCurrent(ArmorClass classArmor)
	{
		if (SelectedArmor.Count > 0) {
			for (int i = 0; i<SelectedArmor.Count; i++)
			{
				if (SelectedArmor[i].armorClass == classArmor)
				{
					SelectedArmor.RemoveAt(i);
				}
			}
		}
	}
	public void GetCurrentArmor()
	{
		// Items are added in helmet, neurochip, body order, and any getter result that tests false
		// is skipped, so the list holds zero to three items.
		SelectedArmor.Clear ();
		ArmorItem h = CosmMan.GetCurrentHelmet ();
		if (h)
		{
			SelectedArmor.Add (h);
		}
		ArmorItem n = CosmMan.GetCurrentNeuroChip ();
		if (n)
		{
			SelectedArmor.Add (n);
		}
		ArmorItem b = CosmMan.GetCurrentBody ();
		if (b)
		{
			SelectedArmor.Add (b);
		}
	}
	public void FillArmorSlots(List<ArmorItem> selectedArm) 
	{
		SelectArmorPanel.SetActive (false);
		// The list is stored by reference; when InitPanel or PreviewArmor pass SelectedArmor, it
		// stays the same list.
		SelectedArmor = selectedArm;
		if (CurrentArmorContainer.transform.childCount > 0)
		{
			ShopArmorItem[] SelectesdHats = CurrentArmorContainer.GetComponentsInChildren<ShopArmorItem>();
			foreach (ShopArmorItem item in SelectesdHats)
			{
				// DestroyImmediate removes the children at once, so the childCount checks further
				// down see empty containers; with deferred Destroy those checks would still count
				// the old slots and no placeholder would be added.
				DestroyImmediate(item.gameObject);
			}
		}
		if (CurrentNeurostimulantsContainer.transform.childCount > 0)
		{
			ShopArmorItem[] SelectesdHats = CurrentNeurostimulantsContainer.GetComponentsInChildren<ShopArmorItem>();
			foreach (ShopArmorItem item in SelectesdHats)
			{
				DestroyImmediate(item.gameObject);
			}
		}
		if (CurrentBodyArmorContainer.transform.childCount > 0)
		{
			ShopArmorItem[] SelectesdHats = CurrentBodyArmorContainer.GetComponentsInChildren<ShopArmorItem>();
			foreach (ShopArmorItem item in SelectesdHats)
			{
				DestroyImmediate(item.gameObject);
			}
		}
		if(selectedArm.Count > 0)
		{
			for (int i = 0; i < selectedArm.Count; i++) 
			{
				GameObject a = GameObject.Instantiate (SelectArmorPrefab) as GameObject;
				// Each item goes into the container of its class; helmet and body also change the
				// character's look by item name, while a neurostimulant has no look to apply.
				if (selectedArm[i].armorClass == ArmorClass.Helmet)
				{
					a.transform.SetParent (CurrentArmorContainer.transform, false);
					CosmMan.ApplyHead(selectedArm[i].Name);
				}
				if (selectedArm[i].armorClass == ArmorClass.Neurostimulants)
				{
					a.transform.SetParent (CurrentNeurostimulantsContainer.transform, false);
				}
				if (selectedArm[i].armorClass == ArmorClass.ArmorBody)
				{
					a.transform.SetParent (CurrentBodyArmorContainer.transform, false);
					CosmMan.ApplyBody(selectedArm[i].Name);
				}
				a.GetComponent<ShopArmorItem> ().armorItem = selectedArm[i];
				a.GetComponent<ShopArmorItem> ().Selected = true;
			}

		}
		// An empty container gets a placeholder slot tagged with its class, and for helmet and
		// body the look is reset with an empty name.
		if (CurrentArmorContainer.transform.childCount == 0) 
		{
			CosmMan.ApplyHead(string.Empty);
			GameObject a = GameObject.Instantiate (SelectArmorPrefab) as GameObject;
			a.transform.SetParent (CurrentArmorContainer.transform, false);
			a.GetComponent<ShopArmorItem> ().Selected = true;
			a.GetComponent<ShopArmorItem>().ClassItem = ArmorClass.Helmet;
		}
		if (CurrentBodyArmorContainer.transform.childCount == 0) 
		{
			CosmMan.ApplyBody(string.Empty);
			GameObject a = GameObject.Instantiate (SelectArmorPrefab) as GameObject;
			a.transform.SetParent (CurrentBodyArmorContainer.transform, false);
			a.GetComponent<ShopArmorItem> ().Selected = true;
			a.GetComponent<ShopArmorItem>().ClassItem = ArmorClass.ArmorBody;
		}
		if (CurrentNeurostimulantsContainer.transform.childCount == 0) 
		{
			GameObject a = GameObject.Instantiate (SelectArmorPrefab) as GameObject;
			a.transform.SetParent (CurrentNeurostimulantsContainer.transform, false);
			a.GetComponent<ShopArmorItem> ().Selected = true;
			a.GetComponent<ShopArmorItem>().ClassItem = ArmorClass.Neurostimulants;
		}
	}
	public void PreviewArmor(ArmorItem selectedArm)
	{
		SelectArmorPanel.SetActive (false);
		GetCurrentArmor ();
		FillArmorSlots (SelectedArmor);
		ClearUpgradeParams();
		// Removing the candidate's class first makes the totals show the other slots only;
		// UpdateUpgradeParams then adds the candidate on top as the gain.
		DeleteSelectedArmorTypeFromCurrent (selectedArm.armorClass);
		UpdateTotalArmorParam (SelectedArmor);
		UpgradeArmor = selectedArm;
		if (selectedArm.armorClass == ArmorClass.Helmet && CurrentArmorContainer.transform.childCount > 0)
		{
			ShopArmorItem[] SelectesdHats = CurrentArmorContainer.GetComponentsInChildren<ShopArmorItem>();
			foreach (ShopArmorItem item in SelectesdHats)
			{
				// Destroy is deferred here, which is fine because the new slot is added without
				// rechecking childCount.
				Destroy(item.gameObject);
			}
		}
		if (selectedArm.armorClass == ArmorClass.ArmorBody && CurrentBodyArmorContainer.transform.childCount > 0)
		{
			ShopArmorItem[] SelectesdWep = CurrentBodyArmorContainer.GetComponentsInChildren<ShopArmorItem>();
			foreach (ShopArmorItem item in SelectesdWep)
			{
				Destroy(item.gameObject);
			}
		}
		if (selectedArm.armorClass == ArmorClass.Neurostimulants && CurrentNeurostimulantsContainer.transform.childCount > 0)
		{
			ShopArmorItem[] SelectesdWep = CurrentNeurostimulantsContainer.GetComponentsInChildren<ShopArmorItem>();
			foreach (ShopArmorItem item in SelectesdWep)
			{
				Destroy(item.gameObject);
			}
		}
		GameObject a = GameObject.Instantiate (SelectArmorPrefab) as GameObject;
		if (selectedArm.armorClass == ArmorClass.Helmet)
		{
			a.transform.SetParent (CurrentArmorContainer.transform, false);
		}
		else	
		if (selectedArm.armorClass == ArmorClass.Neurostimulants)
		{
			a.transform.SetParent (CurrentNeurostimulantsContainer.transform, false);
		}
		else
		if (selectedArm.armorClass == ArmorClass.ArmorBody)
		{
			a.transform.SetParent (CurrentBodyArmorContainer.transform, false);
		}
		a.GetComponent<ShopArmorItem> ().armorItem = selectedArm;
		a.GetComponent<ShopArmorItem> ().Selected = true;
		if (selectedArm.armorClass == ArmorClass.Helmet)
		{
			// UpgradeArmor still holds the candidate here, since ClearUpgradeParams ran earlier in
			// this method and no later step resets it.
			CosmMan.ApplyHead(UpgradeArmor.Name);
		}
		if (selectedArm.armorClass == ArmorClass.ArmorBody)
		{
			CosmMan.ApplyBody(UpgradeArmor.Name);
		}
		UpdateUpgradeParams(selectedArm);
	}
	void UpdateTotalArmorParam(List<ArmorItem> selectedArm)
	{
		if (selectedArm.Count > 0)
		{
			// Totals start from a base of 100 health, 0 defence and 80 weight; health and defence
			// bars scale against 250 and weight against 150. A helmet with 20 health, 15
			// protection and 5 weight gives fills of 120/250 = 0.48, 15/250 = 0.06 and 85/150 ≈
			// 0.57.
			float TempHealth = 100;
			float TempDefence = 0;
			float TempWeight = 80;
			for (int i = 0; i < selectedArm.Count; i++)
			{
				TempHealth += selectedArm[i].AddHealth;
				TempDefence += selectedArm[i].Protection;
				TempWeight += selectedArm[i].Weighth;
			}
			if (Lang.Selected == Language.RU)
			{

				HealthIMG.fillAmount = TempHealth/(250);
				DefenceIMG.fillAmount = TempDefence/(250);
				WeigthIMG.fillAmount = TempWeight/(150);
				Health.text = Lang.MaxLifeRU + TempHealth;
				Defence.text = Lang.DefenceRU + TempDefence;
				Height.text = Lang.WeigthRU + TempWeight;
			}
			else
			{
				HealthIMG.fillAmount = TempHealth/(250);
				DefenceIMG.fillAmount = TempDefence/(250);
				WeigthIMG.fillAmount = TempWeight/(150);
				Health.text = "Life:" +TempHealth;
				Defence.text = "Defence:" +TempDefence;
				Height.text = "Weigth:" +TempWeight;
			}
		}
		else 
		{
			// With nothing equipped, the base values are shown directly.
			HealthIMG.fillAmount = 100f/(250f);
			DefenceIMG.fillAmount = 0;
			WeigthIMG.fillAmount = 80f/(150f);
			if (Lang.Selected == Language.RU)
			{
				Health.text = Lang.MaxLifeRU + 100;
				Defence.text = Lang.DefenceRU + 0;
				Height.text = Lang.WeigthRU + 80;
			}
			else
			{
				Health.text = "Life:" +100;
				Defence.text = "Defence:" +0;
				Height.text = "Weigth:" +80;
			}
		}
	}
	/// <summary>
	/// Recomputes the totals from SelectedArmor and overlays the candidate's stats on them. Only a
	/// positive gain gets a "+" text and a bar; zero or negative gains leave both empty. With a
	/// health total of 120 and a candidate adding 30, the text reads "+30" and the fill is 150/250
	/// = 0.6.
	/// </summary>
	void UpdateUpgradeParams(ArmorItem Upgrade)
	{
		// Clearing first resets the Add fields so the += below starts from zero; it also nulls
		// UpgradeArmor, which the next line sets again.
		ClearUpgradeParams ();
		UpgradeArmor = Upgrade;
		float TempHealth = 100;
		float TempDefence = 0;
		float TempWeight = 80;
		if (SelectedArmor.Count > 0) 
		{
			for (int i = 0; i<SelectedArmor.Count; i++)
			{
				TempHealth += SelectedArmor[i].AddHealth;
				TempDefence += SelectedArmor[i].Protection;
				TempWeight += SelectedArmor[i].Weighth;
			}
		}
		if (Upgrade) 
		{
			AddHealth += Upgrade.AddHealth;
			AddDefence += Upgrade.Protection;
			AddWeigth += Upgrade.Weighth;
		}
		AddHealthT.text = "";
		AddDefenceT.text = "";
		AddWeighthT.text = "";
		AddHealthIMG.fillAmount = 0;
		AddDefenceIMG.fillAmount = 0;
		AddWeigthIMG.fillAmount = 0;
		if (AddHealth > 0)
		{
			AddHealthT.text = "+"+AddHealth;
			AddHealthIMG.fillAmount = (AddHealth+TempHealth)/(250);
		}

		if (AddDefence > 0)
		{
			AddDefenceT.text = "+"+AddDefence;

			AddDefenceIMG.fillAmount = (AddDefence+TempDefence)/(250);
		}

		if (AddWeigth > 0)
		{
			AddWeighthT.text = "+"+AddWeigth;

			AddWeigthIMG.fillAmount = (TempWeight+AddWeigth)/150;
		}

	}
	/// <summary>
	/// Resets the pending gains and forgets the previewed item; the text and bar fields keep their
	/// values until UpdateUpgradeParams redraws them.
	/// </summary>
	void ClearUpgradeParams()
	{
		AddHealth = 0;
		AddDefence = 0;
		AddWeigth = 0;
		UpgradeArmor = null;
	}
	/// <summary>
	/// Opens the picker with every equipment entry of the given class; old entries are destroyed
	/// first, and the new ones are not marked Selected, unlike the slot items.
	/// </summary>
	public void SelectUpgradeArmorDialog(ArmorClass classArmor)
	{
		SelectArmorPanel.SetActive (true);
		if (SelectArmorPanelContainer.transform.childCount > 0)
		{
			ShopArmorItem[] SelectesdHats = SelectArmorPanelContainer.GetComponentsInChildren<ShopArmorItem>();
			foreach (ShopArmorItem item in SelectesdHats)
			{
				Destroy(item.gameObject);
			}
		}
		foreach (ArmorItem item in CosmMan.Equipments) 
		{
			if (item.armorClass == classArmor) 
			{
				GameObject a = GameObject.Instantiate (SelectArmorPrefab) as GameObject;
				a.transform.SetParent (SelectArmorPanelContainer.transform, false);
				a.GetComponent<ShopArmorItem> ().armorItem = item;
			}
				
		}
	}
	public override void ClosePanel()
	{
		// Restores the equipped looks so a previewed helmet or body does not stay on the character
		// after the panel closes.
		CosmMan.ApplyHead (CosmMan.GetCurrentHelmetName ());
		CosmMan.ApplyBody (CosmMan.GetCurrentBodyName ());
		ArmorShopPanel.SetActive (false);

	}
}
