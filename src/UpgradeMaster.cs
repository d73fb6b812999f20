/*
 * Shows and sells engine, brakes and tires upgrades. Each upgrade's price is prices indexed by its
 * next level. A purchase deducts userCash and raises the level held in ud, which is read from
 * DataContainer.upgradesData on enable. Every purchase attempt refreshes all three buttons.
 */
using Assets.Source.DataControl.GameData;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeMaster : MonoBehaviour
{
	public int[] prices;

	[Header("Buttons")]
	public Button engineBtn;
	public Text enginePriceText;
	public Text engineLevelText;

	public Button brakesBtn;
	public Text brakesPriceText;
	public Text brakesLevelText;

	public Button tiresBtn;
	public Text tiresPriceText;
	public Text tiresLevelText;

	private DataContainer.UpgradesData ud;

	private void OnEnable()
	{
		ud = DataContainer.instance.upgradesData;

		UpdateAll();
	}

	private void UpdateAll()
	{
		UpdateButton(ref engineLevelText, ud.engine, ref engineBtn, ref enginePriceText);
		UpdateButton(ref brakesLevelText, ud.brakes, ref brakesBtn, ref brakesPriceText);
		UpdateButton(ref tiresLevelText, ud.tires, ref tiresBtn, ref tiresPriceText);
	}
	/// <summary>
	/// A level whose next index falls outside prices counts as maxed, and its button is hidden. For
	/// example, with 4 prices, level 2 shows LEVEL 3 with no button, while level 1 shows LEVEL 2
	/// and prices[2]. The button is interactable only when userCash covers that price.
	/// </summary>
	private void UpdateButton(ref Text lvlText, int level, ref Button button, ref Text priceText)
	{
		if (level + 1 >= prices.Length)
		{
			lvlText.text = "LEVEL " + (level + 1);
			button.gameObject.SetActive(false);
		}
		else
		{
			lvlText.text = "LEVEL " + (level + 1);
			button.gameObject.SetActive(true);
			priceText.text = prices[level + 1].ToString();
			if (DataContainer.instance.userCash >= prices[level + 1])
			{
				button.interactable = true;
			}
			else
			{
				button.interactable = false;
			}
		}
	}

	/// <summary>
	/// Buys only when cash covers prices[ud.engine + 1]. UpdateButton hides this button at the top
	/// level. The brakes and tires handlers below follow the same pattern.
	/// </summary>
	public void UpgradeEngine()
	{
		if (DataContainer.instance.userCash >= prices[ud.engine + 1])
		{
			DataContainer.instance.userCash -= prices[ud.engine + 1];
			ud.engine++;
		}

		UpdateAll();
	}
	public void UpgradeBrakes()
	{
		if (DataContainer.instance.userCash >= prices[ud.brakes + 1])
		{
			DataContainer.instance.userCash -= prices[ud.brakes + 1];
			ud.brakes++;
		}

		UpdateAll();
	}
	public void UpgradeTires()
	{
		if (DataContainer.instance.userCash >= prices[ud.tires + 1])
		{
			DataContainer.instance.userCash -= prices[ud.tires + 1];
			ud.tires++;
		}

		UpdateAll();
	}
}
