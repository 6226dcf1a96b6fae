/*
 * Shows one persistent tooltip panel, fills it with localized and attribute-formatted text, and
 * moves it with the pointer, a controller position or a fixed corner. The setup methods start
 * through BasicSetup, which marks the panel active, binds the canvas to Camera.main and destroys
 * the previous cells under listBase. They then instantiate one column prefab per column under
 * listBase and cell prefabs inside each column. While the panel is active, Update repositions
 * moveContainer every frame and fades the CanvasGroup on listBase toward full opacity. End, which
 * also runs on every active-scene change, hides the panel and clears its cells. The first instance
 * is kept across scene loads in the static Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Inspector fields below must be assigned, and listBase must carry a CanvasGroup, because
/// Awake reads it and Update uses it without a null check.
/// </summary>
public class TooltipManager : MonoBehaviour
{
	/// <summary>
	/// Reads the static Instance directly, so it throws NullReferenceException if no TooltipManager
	/// has run Awake yet.
	/// </summary>
	public static bool TooltipActive
	{
		get
		{
			return Instance.isActive;
		}
	}

	/// <summary>
	/// Unity's bool conversion treats a destroyed Instance like null. A later manager, such as one
	/// placed in a newly loaded scene, destroys its own GameObject and returns before overwriting
	/// Instance or caching anything.
	/// </summary>
	private void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(this);
		// Cached once here. Update fades this alpha toward 1, and End sets it to 0.
		this.canvasGroup = this.listBase.GetComponent<CanvasGroup>();
	}

	private void Start()
	{
		// Each active-scene change runs End, so the panel is hidden and its cells are destroyed
		// whenever the scene switches.
		SceneManager.activeSceneChanged += this.ChangedActiveScene;
	}

	private void ChangedActiveScene(Scene current, Scene next)
	{
		this.End();
	}

	/// <summary>
	/// The three placement modes are checked in a fixed priority: the extra-size option pins the
	/// panel to a corner, then an active mouse, then the stored controller position. Only the first
	/// mode that applies runs.
	/// </summary>
	private void Update()
	{
		if (!this.isActive)
		{
			return;
		}
		if (PauseGenericToogleOption.GetOption(PauseGenericToogleOption.TooltipSizeExtraPref))
		{
			this.FollowCorner();
		}
		else if (InputManager.IsMouseActive)
		{
			this.FollowMouse();
		}
		else
		{
			this.FollowControllerPosition();
		}
		// Uses unscaled time, so the fade continues while Time.timeScale is 0. Mathf.Lerp clamps t
		// to 0..1. With showUpSpeed 10 and a 0.016 s frame, t is 0.16 and alpha goes 0 → 0.16 →
		// about 0.29, so each step covers a fixed share of the remaining gap.
		if (this.canvasGroup.alpha != 1f)
		{
			this.canvasGroup.alpha = Mathf.Lerp(this.canvasGroup.alpha, 1f, this.showUpSpeed * Time.unscaledDeltaTime);
		}
	}

	/// <summary>
	/// A pivot of (0,1) anchors the panel by its top-left corner. Without a ScaledCornerController,
	/// Vector3.up in viewport coordinates is (0,1), which is the top-left of the camera view.
	/// </summary>
	private void FollowCorner()
	{
		this.cam = Camera.main;
		this.canvas.worldCamera = this.cam;
		RectTransform rectTransform = this.moveContainer.GetComponent<RectTransform>();
		if (rectTransform)
		{
			rectTransform.pivot = new Vector2(0f, 1f);
		}
		if (ScaledCornerController.Instance)
		{
			Vector3 position = ScaledCornerController.Instance.transform.position;
			// The z value is forced to 0 so that only the x and y of the corner object are used.
			position.z = 0f;
			this.moveContainer.transform.position = position;
			return;
		}
		Vector3 viewportCorner = this.cam.ViewportToWorldPoint(Vector3.up);
		viewportCorner.z = 0f;
		this.moveContainer.transform.position = viewportCorner;
	}

	/// <summary>
	/// The pivot x flips with the side of world x = 0 that the cursor is on, so the panel grows
	/// away from the cursor. The pivot y is the cursor's share of screen height. Example: world x
	/// 2.0 gives pivot x 1 and panel x 1.5, while world x -3 gives pivot x 0 and panel x -2.5. A
	/// mouse y of 270 on a 1080-pixel screen gives pivot y 0.25.
	/// </summary>
	private void FollowMouse()
	{
		this.cam = Camera.main;
		this.canvas.worldCamera = this.cam;
		Vector3 mouseWorldPosition = this.cam.ScreenToWorldPoint(Input.mousePosition);
		RectTransform rectTransform = this.moveContainer.GetComponent<RectTransform>();
		if (rectTransform)
		{
			rectTransform.pivot = new Vector2((mouseWorldPosition.x > 0f) ? 1f : 0f, Input.mousePosition.y / this.cam.pixelHeight);
		}
		this.moveContainer.transform.position = new Vector3(mouseWorldPosition.x - ((mouseWorldPosition.x > 0f) ? 0.5f : -0.5f), mouseWorldPosition.y, 0f);
	}

	/// <summary>
	/// Uses the same layout rules as FollowMouse, but starts from the world point stored by
	/// SetControllerPosition. The height share is computed against scaledPixelHeight.
	/// </summary>
	private void FollowControllerPosition()
	{
		this.cam = Camera.main;
		this.canvas.worldCamera = this.cam;
		Vector3 selectPosition = TooltipManager.ControllerSelectPosition;
		Vector3 screenPosition = this.cam.WorldToScreenPoint(selectPosition);
		RectTransform rectTransform = this.moveContainer.transform as RectTransform;
		if (rectTransform)
		{
			// Example: a stored position at world x -1 whose screen y is half of scaledPixelHeight
			// gives pivot (0, 0.5). The panel is then placed at x -0.5.
			rectTransform.pivot = new Vector2((selectPosition.x > 0f) ? 1f : 0f, screenPosition.y / this.cam.scaledPixelHeight);
		}
		this.moveContainer.transform.position = new Vector3(selectPosition.x - ((selectPosition.x > 0f) ? 0.5f : -0.5f), selectPosition.y, 0f);
	}

	/// <summary>
	/// Runs only while the extra-size option is on. It adds extraSizeOption to the current width,
	/// so each call on the same cell widens it again. Example: a width of 300 becomes 459 after one
	/// call and 618 after a second.
	/// </summary>
	private void SetRectSize(TooltipCell tooltip)
	{
		if (!PauseGenericToogleOption.GetOption(PauseGenericToogleOption.TooltipSizeExtraPref))
		{
			return;
		}
		RectTransform rectTransform = tooltip.GetComponent<RectTransform>();
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x + this.extraSizeOption, rectTransform.sizeDelta.y);
	}

	/// <summary>
	/// Clamps target so its rect stays inside the canvas size. Example: on a 1920-wide canvas, a
	/// 400-wide target with pivot x 1 gets minX 400 and maxX 1920, so a screen x of 300 becomes
	/// 400. The bounds come from the canvas rect size but are applied to screen-pixel points.
	/// Target needs a parent with a RectTransform, because the clamped point is converted into
	/// parent-local space.
	/// </summary>
	public static void UIMustInScreen(RectTransform target, Canvas canvas)
	{
		RectTransform canvasRect = canvas.transform as RectTransform;
		RectTransform parentRect = target.transform.parent.GetComponent<RectTransform>();
		// RectTransformUtility expects a null camera for ScreenSpaceOverlay canvases.
		Camera cam = (canvas.renderMode == RenderMode.ScreenSpaceOverlay) ? null : canvas.worldCamera;
		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(cam, target.transform.position);
		float minX = target.pivot.x * target.rect.size.x;
		float maxX = canvasRect.rect.size.x - (1f - target.pivot.x) * target.rect.size.x;
		float minY = target.pivot.y * target.rect.size.y;
		float maxY = canvasRect.rect.size.y - (1f - target.pivot.y) * target.rect.size.y;
		screenPoint.x = Mathf.Clamp(screenPoint.x, minX, maxX);
		screenPoint.y = Mathf.Clamp(screenPoint.y, minY, maxY);
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, screenPoint, cam, out localPoint);
		target.transform.localPosition = localPoint;
	}

	/// <summary>
	/// GetComponentsInChildren also returns listBase's own Transform, which is why that one is
	/// skipped. Destroy is deferred to the end of the frame, so old cells still exist alongside
	/// newly created ones for the rest of that frame.
	/// </summary>
	private void ClearTexts()
	{
		if (!this.listBase)
		{
			return;
		}
		foreach (Transform child in this.listBase.GetComponentsInChildren<Transform>())
		{
			if (child.gameObject != this.listBase)
			{
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Setting isActive to false stops Update from moving or fading the panel. Resetting alpha to 0
	/// makes the next tooltip fade in from transparent.
	/// </summary>
	public void End()
	{
		this.isActive = false;
		if (this.canvasGroup)
		{
			this.canvasGroup.alpha = 0f;
		}
		this.ClearTexts();
	}

	/// <summary>
	/// The position is stored in a static field shared by all callers, with z forced to -10.
	/// FollowControllerPosition uses its x and y to place the panel and writes z 0 when it moves
	/// the panel.
	/// </summary>
	public static void SetControllerPosition(Vector3 pos)
	{
		pos.z = -10f;
		TooltipManager.ControllerSelectPosition = pos;
	}

	/// <summary>
	/// Does not touch alpha. If a new tooltip is set up while one is showing, the panel stays
	/// visible without fading again, and only End resets the alpha.
	/// </summary>
	public void BasicSetup()
	{
		this.isActive = true;
		this.cam = Camera.main;
		this.canvas.worldCamera = this.cam;
		this.ClearTexts();
	}

	/// <summary>
	/// Builds one column with one base cell and passes the four strings straight into its text
	/// slots, with no attribute parsing.
	/// </summary>
	public void SetUp(string title, string synergy, string description = "", string small = "", float extraSize = 0f)
	{
		this.BasicSetup();
		TooltipColumnController tooltipColumnController = UnityEngine.Object.Instantiate<TooltipColumnController>(this.listContainerPrefab, this.listBase.transform.position, Quaternion.identity, this.listBase.transform);
		TooltipCell cell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetBase, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
		this.SetRectSize(cell);
		if (!cell)
		{
			return;
		}
		cell.SetUpCell(title, synergy, description, small);
	}

	/// <summary>
	/// Each pair, as built by ShiftKeySetUp, holds the plain text first and the advanced text
	/// second, and is handed to SetUpRefText.
	/// </summary>
	public void SetUpBaseShift(ValueTuple<string, string> title, ValueTuple<string, string> synergy, ValueTuple<string, string> description, ValueTuple<string, string> small, float extraSize = 0f)
	{
		this.BasicSetup();
		TooltipColumnController tooltipColumnController = UnityEngine.Object.Instantiate<TooltipColumnController>(this.listContainerPrefab, this.listBase.transform.position, Quaternion.identity, this.listBase.transform);
		TooltipCell cell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetBase, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
		this.SetRectSize(cell);
		if (!cell)
		{
			return;
		}
		cell.SetUpRefText(title, synergy, description, small);
	}

	/// <summary>
	/// Runs all four strings through formatter.ParseAttributeValue with the given controller before
	/// filling one base cell.
	/// </summary>
	public void SetUpWithAttributes(AttributeController attributeController, string title, string synergy, string description, string small, float extraSize = 0f)
	{
		this.BasicSetup();
		TooltipColumnController tooltipColumnController = UnityEngine.Object.Instantiate<TooltipColumnController>(this.listContainerPrefab, this.listBase.transform.position, Quaternion.identity, this.listBase.transform);
		TooltipCell cell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetBase, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
		this.SetRectSize(cell);
		cell.SetUpCell(this.formatter.ParseAttributeValue(title, attributeController, 0), this.formatter.ParseAttributeValue(synergy, attributeController, 0), this.formatter.ParseAttributeValue(description, attributeController, 0), this.formatter.ParseAttributeValue(small, attributeController, 0));
	}

	/// <summary>
	/// Builds a tooltip layout at runtime as components on one new GameObject named
	/// "TooltipFramework". It adds one TooltipColumnSetup per inner list and one preset per
	/// recognized key, and the column setups are told apart only by their order in List. Example:
	/// [[basic "a", skill "b"], [pet "c"]] gives 2 column setups holding 3 presets. The caller owns
	/// the returned GameObject.
	/// </summary>
	public static TooltipColumnOrder GenerateColumnSetUp(List<List<TooltipManager.TooltipTypeKey>> tooltipsFoundation)
	{
		GameObject gameObject = new GameObject("TooltipFramework");
		TooltipColumnOrder tooltipColumnOrder = gameObject.AddComponent<TooltipColumnOrder>();
		foreach (List<TooltipManager.TooltipTypeKey> list in tooltipsFoundation)
		{
			TooltipColumnSetup tooltipColumnSetup = gameObject.AddComponent<TooltipColumnSetup>();
			foreach (TooltipManager.TooltipTypeKey tooltipTypeKey in list)
			{
				TooltipPreset tooltipPreset = null;
				switch (tooltipTypeKey.Type)
				{
				case TooltipType.basic:
				{
					TooltipPresetBasic tooltipPresetBasic = gameObject.AddComponent<TooltipPresetBasic>();
					tooltipPresetBasic.Preset = tooltipTypeKey.Type;
					tooltipPresetBasic.TooltipKey = tooltipTypeKey.TooltipKey;
					tooltipPreset = tooltipPresetBasic;
					break;
				}
				case TooltipType.skill:
				{
					TooltipPresetSkill tooltipPresetSkill = gameObject.AddComponent<TooltipPresetSkill>();
					tooltipPresetSkill.Preset = tooltipTypeKey.Type;
					tooltipPresetSkill.Title = tooltipTypeKey.TooltipKey;
					tooltipPreset = tooltipPresetSkill;
					break;
				}
				// A skillLocked key also creates a TooltipPresetSkill. That is why the setup
				// methods can cast to TooltipPresetSkill after switching a locked skill to skill.
				case TooltipType.skillLocked:
				{
					TooltipPresetSkill tooltipPresetSkill = gameObject.AddComponent<TooltipPresetSkill>();
					tooltipPresetSkill.Preset = tooltipTypeKey.Type;
					tooltipPresetSkill.Title = tooltipTypeKey.TooltipKey;
					tooltipPreset = tooltipPresetSkill;
					break;
				}
				case TooltipType.pet:
				{
					TooltipPresetPet tooltipPresetPet = gameObject.AddComponent<TooltipPresetPet>();
					tooltipPresetPet.Preset = tooltipTypeKey.Type;
					tooltipPresetPet.PetName = tooltipTypeKey.TooltipKey;
					tooltipPreset = tooltipPresetPet;
					break;
				}
				}
				// Key types without a case here (hero, item, buff) leave tooltipPreset null and
				// add nothing.
				if (tooltipPreset != null)
				{
					tooltipColumnSetup.Presets.Add(tooltipPreset);
				}
			}
			tooltipColumnOrder.List.Add(tooltipColumnSetup);
		}
		return tooltipColumnOrder;
	}

	/// <summary>
	/// Creates one column controller per TooltipColumnSetup and one cell per visible preset. Cells
	/// are added in Presets order.
	/// </summary>
	public void SetUpWithPreset(TooltipColumnOrder _columns, AttributeController attributeController)
	{
		this.BasicSetup();
		foreach (TooltipColumnSetup tooltipColumnSetup in _columns.List)
		{
			// Attributes are chosen in this order: the preset's own override, then an
			// AttributeController on the column setup's GameObject, then the argument. The result
			// must be non-null, because GetLevel is called on it directly.
			AttributeController columnAttributes = tooltipColumnSetup.GetComponent<AttributeController>() ?? attributeController;
			TooltipColumnController tooltipColumnController = UnityEngine.Object.Instantiate<TooltipColumnController>(this.listContainerPrefab, this.listBase.transform.position, Quaternion.identity, this.listBase.transform);
			int presetIndex = 0;
			foreach (TooltipPreset tooltipPreset in tooltipColumnSetup.Presets)
			{
				// Hidden presets still advance presetIndex, so presetIndex stays equal to the index in
				// Presets and Presets[presetIndex] below is the same preset as tooltipPreset.
				if (tooltipPreset.Hidden)
				{
					presetIndex++;
					continue;
				}
				AttributeController presetAttributes = tooltipPreset.GetAttOverride() ?? columnAttributes;
				TooltipType preset = tooltipPreset.Preset;
				// A locked skill is shown as an unlocked one when the controller reports level 2.
				// At any other level it keeps the locked prefab and title prefix.
				if (presetAttributes.GetLevel() == 2 && preset == TooltipType.skillLocked)
				{
					preset = TooltipType.skill;
				}
				// The prefab is picked from the possibly switched type. The preset stored on the
				// cell is still the original one.
				TooltipCell cell = UnityEngine.Object.Instantiate<GameObject>(this.GetPresetBasedOnType(preset), tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
				this.SetRectSize(cell);
				cell.Preset = tooltipPreset;
				if (cell)
				{
					tooltipColumnController.AddCell(cell);
					// Hero, item and buff presets get their prefab instantiated and added to the
					// column, but none of the cases below set text for them.
					switch (preset)
					{
					case TooltipType.basic:
					{
						TooltipPresetBasic tooltipPresetBasic = tooltipColumnSetup.Presets[presetIndex] as TooltipPresetBasic;
						// The key is used as is, and with the suffixes "1", "2" and "3", for the
						// four slots. Example: key "foo" reads "foo", "foo1", "foo2" and "foo3".
						cell.SetUpCell(this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText(tooltipPresetBasic.TooltipKey, "", "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText(tooltipPresetBasic.TooltipKey + "1", "", "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText(tooltipPresetBasic.TooltipKey + "2", "", "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText(tooltipPresetBasic.TooltipKey + "3", "", "", true), presetAttributes, 0));
						break;
					}
					case TooltipType.skill:
					{
						TooltipPresetSkill tooltipPresetSkill = tooltipColumnSetup.Presets[presetIndex] as TooltipPresetSkill;
						cell.SetUpCell(this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillTitle_" + tooltipPresetSkill.Title, "", "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillCd_" + tooltipPresetSkill.Title, "", "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillDesc_" + tooltipPresetSkill.Title, "", "", true), presetAttributes, 0), "");
						break;
					}
					case TooltipType.skillLocked:
					{
						TooltipPresetSkill tooltipPresetSkill = tooltipColumnSetup.Presets[presetIndex] as TooltipPresetSkill;
						// Only the cooldown and description are parsed for attribute values. The
						// title is the literal prefix plus the raw translation.
						cell.SetUpCell("<sprite=10> Lvl 3 - " + LeanLocalization.GetTranslationText("skillTitle_" + tooltipPresetSkill.Title, "", "", true), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillCd_" + tooltipPresetSkill.Title, "", "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillDesc_" + tooltipPresetSkill.Title, "", "", true), presetAttributes, 0), "");
						break;
					}
					case TooltipType.pet:
					{
						TooltipPresetPet tooltipPresetPet = tooltipColumnSetup.Presets[presetIndex] as TooltipPresetPet;
						// Example: UnlocksAtLevel 3 gives 2. At level 1 the cell is marked locked,
						// and at level 2 or higher it is not.
						if (tooltipPresetPet.UnlocksAtLevel - 1 > presetAttributes.GetLevel())
						{
							cell.GetComponent<ChangeColorLocked>()?.SetLocked();
						}
						cell.SetUpCell(this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillTitle_" + tooltipPresetPet.PetName, "", "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillCd_" + tooltipPresetPet.PetName, "", "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillDesc_" + tooltipPresetPet.PetName, "", "", true), presetAttributes, 0), "");
						// The pet prefab must carry a TooltipCellHero. The `as` cast yields null
						// otherwise, and the calls below would throw.
						if (presetAttributes)
						{
							(cell as TooltipCellHero).SetupStatusValues(presetAttributes);
						}
						(cell as TooltipCellHero).SetupStatusInTooltip();
						break;
					}
					}
				}
				presetIndex++;
			}
		}
	}

	/// <summary>
	/// Normalizes the key before lookup by removing spaces and lowercasing, so "Fire Ball" becomes
	/// "fireball". Each text then has its literal backslash-n pairs turned into real line breaks.
	/// </summary>
	public void SetUpUsingKey(string key)
	{
		key = key.Replace(" ", "").ToLower();
		string title = LeanLocalization.GetTranslationText(key, "", "", true);
		title = title.Replace("\\n", "\n");
		string synergy = LeanLocalization.GetTranslationText(key + "1", "", "", true);
		synergy = synergy.Replace("\\n", "\n");
		string description = LeanLocalization.GetTranslationText(key + "2", "", "", true);
		description = description.Replace("\\n", "\n");
		string small = LeanLocalization.GetTranslationText(key + "3", "", "", true);
		small = small.Replace("\\n", "\n");
		this.SetUp(title, synergy, description, small, 0f);
	}

	/// <summary>
	/// Unlike SetUpUsingKey, the key is looked up exactly as given, with case and spaces kept.
	/// </summary>
	public void SetUpUsingKeyRaw(string key, float extraSize = 0f)
	{
		string title = LeanLocalization.GetTranslationText(key, "", "", true);
		title = title.Replace("\\n", "\n");
		string synergy = LeanLocalization.GetTranslationText(key + "1", "", "", true);
		synergy = synergy.Replace("\\n", "\n");
		string description = LeanLocalization.GetTranslationText(key + "2", "", "", true);
		description = description.Replace("\\n", "\n");
		string small = LeanLocalization.GetTranslationText(key + "3", "", "", true);
		small = small.Replace("\\n", "\n");
		this.SetUp(title, synergy, description, small, extraSize);
	}

	/// <summary>
	/// Returns (plain, advanced). When the advanced lookup yields an empty string, the plain text
	/// is copied into it, so both views show the same text.
	/// </summary>
	private ValueTuple<string, string> ShiftKeySetUp(string key, string keyAdvanced)
	{
		ValueTuple<string, string> result = new ValueTuple<string, string>(LeanLocalization.GetTranslationText(key, "", "", true).Replace("\\n", "\n"), LeanLocalization.GetTranslationText(keyAdvanced, "", "", true).Replace("\\n", "\n"));
		if (result.Item2 == "")
		{
			result.Item2 = result.Item1;
		}
		return result;
	}

	/// <summary>
	/// Example: key "x" and keyAdvanced "y" give the pairs ("x","y"), ("x1","y1"), ("x2","y2") and
	/// ("x3","y3").
	/// </summary>
	public void SetUpShift(string key, string keyAdvanced, float extraSize = 0f)
	{
		ValueTuple<string, string> title = this.ShiftKeySetUp(key, keyAdvanced);
		ValueTuple<string, string> synergy = this.ShiftKeySetUp(key + "1", keyAdvanced + "1");
		ValueTuple<string, string> description = this.ShiftKeySetUp(key + "2", keyAdvanced + "2");
		ValueTuple<string, string> small = this.ShiftKeySetUp(key + "3", keyAdvanced + "3");
		this.SetUpBaseShift(title, synergy, description, small, extraSize);
	}

	/// <summary>
	/// Works like SetUpUsingKey, except that every character "1" in the second text is replaced by
	/// the cost, including digits inside larger numbers. Example: with cost 3, "Cost: 1" becomes
	/// "Cost: 3" and "10" becomes "30".
	/// </summary>
	public void SetUpRerollCost(string key, int cost)
	{
		key = key.Replace(" ", "").ToLower();
		string title = LeanLocalization.GetTranslationText(key, "", "", true);
		title = title.Replace("\\n", "\n");
		string synergy = LeanLocalization.GetTranslationText(key + "1", "", "", true);
		synergy = synergy.Replace("\\n", "\n").Replace("1", cost.ToString());
		string description = LeanLocalization.GetTranslationText(key + "2", "", "", true);
		description = description.Replace("\\n", "\n");
		string small = LeanLocalization.GetTranslationText(key + "3", "", "", true);
		small = small.Replace("\\n", "\n");
		this.SetUp(title, synergy, description, small, 0f);
	}

	/// <summary>
	/// Heroes carrying a TooltipColumnOrder are delegated to SetHeroWithPreset, which does its own
	/// BasicSetup, and isShop is not passed on. Other heroes, and a null heroData, get one hero
	/// cell filled with the formatter's four pairs.
	/// </summary>
	public void SetHeroRework(HeroDataRework heroData, AttributeController _att = null, bool isShop = false)
	{
		TooltipColumnOrder tooltipColumnOrder = heroData?.gameObject.GetComponent<TooltipColumnOrder>();
		if (tooltipColumnOrder)
		{
			this.SetHeroWithPreset(heroData, tooltipColumnOrder, _att);
			return;
		}
		this.BasicSetup();
		ValueTuple<string, string>[] texts = this.formatter.SetHeroRework(heroData, isShop);
		TooltipColumnController tooltipColumnController = UnityEngine.Object.Instantiate<TooltipColumnController>(this.listContainerPrefab, this.listBase.transform.position, Quaternion.identity, this.listBase.transform);
		TooltipCell cell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetHero, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
		if (!cell)
		{
			return;
		}
		cell.SetUpRefText(texts[0], texts[1], texts[2], texts[3]);
	}

	/// <summary>
	/// Uses _att when given, otherwise the hero's own AttributeController.
	/// </summary>
	public void SetHeroWithPreset(HeroDataRework heroData, TooltipColumnOrder _columns, AttributeController _att = null)
	{
		this.BasicSetup();
		AttributeController attributeController = _att;
		if (_att == null)
		{
			attributeController = heroData?.GetComponent<AttributeController>();
		}
		// Without a hero, texts is four default pairs whose strings are null.
		ValueTuple<string, string>[] texts = heroData ? this.formatter.SetHeroRework(heroData, false) : new ValueTuple<string, string>[4];
		// Passed as the second argument of each localization lookup below.
		string suffix = DuelProgressManager.IsGameModeDuel ? "_duel" : "";
		foreach (TooltipColumnSetup tooltipColumnSetup in _columns.List)
		{
			AttributeController columnAttributes = tooltipColumnSetup.GetComponent<AttributeController>() ?? attributeController;
			TooltipColumnController tooltipColumnController = UnityEngine.Object.Instantiate<TooltipColumnController>(this.listContainerPrefab, this.listBase.transform.position, Quaternion.identity, this.listBase.transform);
			int presetIndex = 0;
			foreach (TooltipPreset tooltipPreset in tooltipColumnSetup.Presets)
			{
				if (tooltipPreset.Hidden)
				{
					presetIndex++;
					continue;
				}
				AttributeController presetAttributes = tooltipPreset.GetAttOverride() ?? columnAttributes;
				DuelExtraAttributes duelExtraAttributes = null;
				// In duel mode, a controller that is not yet initialized gets its duel extra
				// attributes added for the time the cell is built. They are removed again after
				// presetIndex++ below, so each ManualAdd is paired with one ManualRemove per preset.
				if (DuelProgressManager.IsGameModeDuel && !presetAttributes.Initialized)
				{
					duelExtraAttributes = presetAttributes.GetComponent<DuelExtraAttributes>();
				}
				if (duelExtraAttributes)
				{
					duelExtraAttributes.ManualAdd(presetAttributes);
				}
				TooltipType preset = tooltipPreset.Preset;
				if (presetAttributes.GetLevel() == 2 && preset == TooltipType.skillLocked)
				{
					preset = TooltipType.skill;
				}
				TooltipCell cell = UnityEngine.Object.Instantiate<GameObject>(this.GetPresetBasedOnType(preset), tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
				this.SetRectSize(cell);
				cell.Preset = tooltipPreset;
				if (cell)
				{
					tooltipColumnController.AddCell(cell);
					switch (preset)
					{
					case TooltipType.hero:
					{
						// The description and flavor keys are built from the untranslated
						// texts[0].Item1. That is why Item1 is overwritten with the translated
						// name last, on the line after Item2.
						string description = ColorManager.Instance.ReplaceColorTags(this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("heroDesc_" + texts[0].Item1, suffix, null, true), presetAttributes, 0));
						texts[3].Item1 = LeanLocalization.GetTranslationText("heroFlavor_" + texts[0].Item1, suffix, null, true);
						texts[0].Item2 = LeanLocalization.GetTranslationText("heroName_" + texts[0].Item2, suffix, null, true);
						texts[0].Item1 = LeanLocalization.GetTranslationText("heroName_" + texts[0].Item1, suffix, null, true);
						// The description fills both views. The small slot shows the hold-shift
						// hint in the plain view and the flavor text in the advanced view.
						cell.SetUpRefText(texts[0], texts[1], new ValueTuple<string, string>(description, description), new ValueTuple<string, string>(LeanLocalization.GetTranslationText("holdShiftForMoreInfo", "", null, true), texts[3].Item1));
						if (presetAttributes)
						{
							(cell as TooltipCellHero).SetupStatusValues(presetAttributes);
						}
						(cell as TooltipCellHero).SetupStatusInTooltip();
						break;
					}
					case TooltipType.skill:
					{
						TooltipPresetSkill tooltipPresetSkill = tooltipColumnSetup.Presets[presetIndex] as TooltipPresetSkill;
						// The cooldown lookup passes "" as the third argument, where the other
						// lookups pass null.
						cell.SetUpCell(this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillTitle_" + tooltipPresetSkill.Title, suffix, null, true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillCd_" + tooltipPresetSkill.Title, suffix, "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillDesc_" + tooltipPresetSkill.Title, suffix, null, true), presetAttributes, 0), "");
						break;
					}
					case TooltipType.skillLocked:
					{
						TooltipPresetSkill tooltipPresetSkill = tooltipColumnSetup.Presets[presetIndex] as TooltipPresetSkill;
						cell.SetUpCell("<sprite=10> Lvl 3 - " + LeanLocalization.GetTranslationText("skillTitle_" + tooltipPresetSkill.Title, suffix, null, true), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillCd_" + tooltipPresetSkill.Title, suffix, "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillDesc_" + tooltipPresetSkill.Title, suffix, null, true), presetAttributes, 0), "");
						break;
					}
					case TooltipType.pet:
					{
						TooltipPresetPet tooltipPresetPet = tooltipColumnSetup.Presets[presetIndex] as TooltipPresetPet;
						if (tooltipPresetPet.UnlocksAtLevel - 1 > presetAttributes.GetLevel())
						{
							cell.GetComponent<ChangeColorLocked>()?.SetLocked();
						}
						cell.SetUpCell(this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillTitle_" + tooltipPresetPet.PetName, suffix, null, true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillCd_" + tooltipPresetPet.PetName, suffix, "", true), presetAttributes, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillDesc_" + tooltipPresetPet.PetName, suffix, null, true), presetAttributes, 0), "");
						if (presetAttributes)
						{
							(cell as TooltipCellHero).SetupStatusValues(presetAttributes);
						}
						(cell as TooltipCellHero).SetupStatusInTooltip();
						break;
					}
					}
				}
				presetIndex++;
				if (duelExtraAttributes)
				{
					duelExtraAttributes.ManualRemove(presetAttributes);
				}
			}
		}
	}

	/// <summary>
	/// Builds the item cell first. It then appends skill cells from the item's skill column and one
	/// cell per distinct effect attribute for basic items, or one tutorial cell for consumables.
	/// These cells are parented to the column but not passed to AddCell.
	/// </summary>
	public void SetUpTooltipItem(ItemData _item, string title, string synergy, string description, string small, AttributeController attManager = null)
	{
		this.BasicSetup();
		TooltipColumnController tooltipColumnController = UnityEngine.Object.Instantiate<TooltipColumnController>(this.listContainerPrefab, this.listBase.transform.position, Quaternion.identity, this.listBase.transform);
		TooltipCell cell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetItem, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
		// In duel mode, an item with a duel override is replaced by it for all later steps.
		if (DuelProgressManager.IsGameModeDuel && _item && _item.HasDuelOverride)
		{
			_item = _item.DuelOverride;
		}
		this.SetRectSize(cell);
		// The status setup runs even when _item is null. The extras below need an item.
		cell.SetUpCell(title, synergy, description, small);
		(cell as TooltipCellHero).SetupStatusValues(_item);
		(cell as TooltipCellHero).SetupStatusInTooltip();
		if (!_item)
		{
			return;
		}
		// Duel mode wins over variants. Example: Variant 2 outside duel mode gives "_2", and
		// Variant 0 gives "".
		string suffix = DuelProgressManager.IsGameModeDuel ? "_duel" : ((_item.Variant > 0) ? ("_" + _item.Variant.ToString()) : "");
		List<TooltipCell> extraCells = new List<TooltipCell>();
		TooltipColumnSetup tooltipColumnSetup;
		if (_item.Skill && _item.Skill.TryGetComponent<TooltipColumnSetup>(out tooltipColumnSetup))
		{
			// The typed foreach casts each preset, so every preset on the skill's column setup
			// must be a TooltipPresetSkill.
			foreach (TooltipPresetSkill tooltipPresetSkill in tooltipColumnSetup.Presets)
			{
				TooltipCell skillCell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetSkill, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
				// The title lookup ignores the variant or duel suffix, while the cooldown and
				// description use it.
				skillCell.SetUpCell(this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillTitle_" + tooltipPresetSkill.Title, "", null, true), attManager, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillCd_" + tooltipPresetSkill.Title, suffix, "", true), attManager, 0), this.formatter.ParseAttributeValue(LeanLocalization.GetTranslationText("skillDesc_" + tooltipPresetSkill.Title, suffix, null, true), attManager, 0), "");
				extraCells.Add(skillCell);
			}
		}
		if (_item.IsBasic)
		{
			synergy = LeanLocalization.GetTranslationText("BasicItemTag", "", null, true);
			// Distinct makes items with several effects on the same attribute key produce only one
			// cell.
			foreach (string attributeKey in (from x in _item.itemEffects
			select x.Attribute.Key).Distinct())
			{
				string tooltipKey = "AttributeBasicTooltip_" + attributeKey;
				TooltipCell attributeCell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetSkill, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
				ValueTuple<string, string> skillDescription = this.ShiftKeySetUp("skillDesc_" + tooltipKey, "skillDesc_" + tooltipKey + "_Ext");
				// The hint is appended only to the plain view. If the "_Ext" text was empty, the
				// advanced view already holds a copy made without the hint.
				skillDescription.Item1 += LeanLocalization.GetTranslationText("holdShiftForMoreInfoSkill", "", "", true);
				attributeCell.SetUpRefText(this.formatter.ParseAttributeValue(this.ShiftKeySetUp("skillTitle_" + tooltipKey, "skillTitle_" + tooltipKey + "_Ext"), attManager, 0), this.formatter.ParseAttributeValue(this.ShiftKeySetUp("skillCd_" + tooltipKey, "skillCd_" + tooltipKey + "_Ext"), attManager, 0), this.formatter.ParseAttributeValue(skillDescription, attManager, 0), new ValueTuple<string, string>("", ""));
				extraCells.Add(attributeCell);
			}
		}
		else if (_item.IsConsumable)
		{
			synergy = LeanLocalization.GetTranslationText("ConsumableItemTag", "", null, true);
			TooltipCell consumableCell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetSkill, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
			consumableCell.SetUpCell(LeanLocalization.GetTranslationText("ConsumableItemTutorialName", "", "", true), "", LeanLocalization.GetTranslationText("ConsumableItemTutorial", "", "", true), "");
			extraCells.Add(consumableCell);
		}
		// Fills the cell again so that a basic or consumable item's tag shows.
		cell.SetUpCell(title, synergy, description, small);
		// The main cell was sized at its creation. The extra cells are sized only here, after all
		// of them exist.
		foreach (TooltipCell tooltipCell in extraCells)
		{
			this.SetRectSize(tooltipCell);
		}
	}

	/// <summary>
	/// Basic, and any type without a case, fall back to tooltipPresetBase.
	/// </summary>
	private GameObject GetPresetBasedOnType(TooltipType _preset)
	{
		switch (_preset)
		{
		case TooltipType.hero:
			return this.tooltipPresetHero;
		case TooltipType.skill:
			return this.tooltipPresetSkill;
		case TooltipType.skillLocked:
			return this.tooltipPresetSkillLocked;
		case TooltipType.item:
			return this.tooltipPresetItem;
		case TooltipType.buff:
			return this.tooltipPresetBuff;
		case TooltipType.pet:
			return this.tooltipPresetPet;
		default:
			return this.tooltipPresetBase;
		}
	}

	/// <summary>
	/// Uses the hero prefab and fills it with the formatter's four synergy pairs.
	/// </summary>
	public void SetUpSynergy(SynergyData synergy, int amount)
	{
		this.BasicSetup();
		ValueTuple<string, string>[] texts = this.formatter.SetUpSynergy(synergy, amount);
		TooltipColumnController tooltipColumnController = UnityEngine.Object.Instantiate<TooltipColumnController>(this.listContainerPrefab, this.listBase.transform.position, Quaternion.identity, this.listBase.transform);
		TooltipCell cell = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPresetHero, tooltipColumnController.transform.position, Quaternion.identity, tooltipColumnController.transform).GetComponent<TooltipCell>();
		if (!cell)
		{
			return;
		}
		cell.SetUpRefText(texts[0], texts[1], texts[2], texts[3]);
	}

	/// <summary>
	/// The title is the count, then "x", then the string form of ColoredText. Example: a count of 3
	/// gives "3x" followed by that string. The hint goes in the fourth slot, and the second and
	/// third slots stay empty.
	/// </summary>
	public void SetUpToken(TokenDisplay token)
	{
		this.SetUp(string.Format("{0}x{1}", token.Count, new ColoredText(token.Synergy.GetTranslatedName(), token.Synergy.Color)), "", "", LeanLocalization.GetTranslationText("dragTokenToHeroToLevel", "", null, true), 0f);
	}

	/// <summary>
	/// Same layout as SetUpToken, built from a SynergyData and an explicit count.
	/// </summary>
	public void SetUpTokenRework(SynergyData data, int count)
	{
		this.SetUp(string.Format("{0}x{1}", count, new ColoredText(data.GetTranslatedName(), data.Color)), "", "", LeanLocalization.GetTranslationText("dragTokenToHeroToLevel", "", null, true), 0f);
	}

	/// <summary>
	/// Maps a stat id to a TextMeshPro sprite tag. Matching is case-sensitive, and unknown ids
	/// return "". The ids "cdr" and "haste" share the same sprite.
	/// </summary>
	public string GetStatIcon(string _stat)
	{
		switch (_stat)
		{
		case "ad":
			return "<sprite=0>";
		case "ap":
			return "<sprite=25>";
		case "cdr":
			return "<sprite=1>";
		case "fixedcdr":
			return "<sprite=2>";
		case "hp":
			return "<sprite=4>";
		case "armor":
			return "<sprite=5>";
		case "mSpeed":
			return "<sprite=12>";
		case "short":
			return "<sprite=6>";
		case "medium":
			return "<sprite=7>";
		case "long":
			return "<sprite=8>";
		case "melee":
			return "<sprite=13>";
		case "cold":
			return "<sprite=14>";
		case "coldActive":
			return "<sprite=15>";
		case "mSlow":
			return "<sprite=16>";
		case "block":
			return "<sprite=17>";
		case "bleed":
			return "<sprite=18>";
		case "pocketCleric":
			return "<sprite=19>";
		case "barkskin":
			return "<sprite=20>";
		case "root":
			return "<sprite=21>";
		case "haste":
			return "<sprite=1>";
		case "hasteSlow":
			return "<sprite=23>";
		case "stun":
			return "<sprite=11>";
		case "burn":
			return "<sprite=9>";
		case "gold":
			return "<sprite=24>";
		default:
			return "";
		}
	}

	/// <summary>
	/// Covers only the eight ids below, and any other id returns "". Its id set differs from
	/// GetStatIcon's, so "dmg" and "heal" have names but no icons.
	/// </summary>
	public string GetStatName(string _stat)
	{
		switch (_stat)
		{
		case "dmg":
			return LeanLocalization.GetTranslationText("StatName_damage", "", null, true);
		case "cdr":
			return LeanLocalization.GetTranslationText("StatName_haste", "", null, true);
		case "heal":
			return LeanLocalization.GetTranslationText("StatName_heal", "", null, true);
		case "hp":
			return LeanLocalization.GetTranslationText("StatName_health", "", null, true);
		case "armor":
			return LeanLocalization.GetTranslationText("StatName_armor", "", null, true);
		case "mSpeed":
			return LeanLocalization.GetTranslationText("StatName_speed", "", null, true);
		case "ad":
			return LeanLocalization.GetTranslationText("StatName_str", "", null, true);
		case "ap":
			return LeanLocalization.GetTranslationText("StatName_int", "", null, true);
		default:
			return "";
		}
	}

	/// <summary>
	/// Parent of all columns. ClearTexts destroys every descendant of it, so only tooltip content
	/// belongs underneath.
	/// </summary>
	[SerializeField]
	public GameObject listBase;

	/// <summary>
	/// Instantiated once per column by every setup path.
	/// </summary>
	[SerializeField]
	public TooltipColumnController listContainerPrefab;

	/// <summary>
	/// Cell prefabs chosen by GetPresetBasedOnType. The hero, pet and item prefabs are cast to
	/// TooltipCellHero in some paths, so they must carry that component.
	/// </summary>
	[SerializeField]
	public GameObject tooltipPresetBase;

	[SerializeField]
	public GameObject tooltipPresetHero;

	[SerializeField]
	public GameObject tooltipPresetSkill;

	[SerializeField]
	public GameObject tooltipPresetSkillLocked;

	[SerializeField]
	public GameObject tooltipPresetBuff;

	[SerializeField]
	public GameObject tooltipPresetItem;

	[SerializeField]
	public GameObject tooltipPresetPet;

	/// <summary>
	/// Update rewrites its position and pivot every frame while active.
	/// </summary>
	[SerializeField]
	public GameObject moveContainer;

	[SerializeField]
	public TooltipTextFormatting formatter;

	/// <summary>
	/// Its worldCamera is reset to Camera.main by BasicSetup and by each follow method.
	/// </summary>
	[SerializeField]
	public Canvas canvas;

	[SerializeField]
	public bool showAdvancedTooltips;

	/// <summary>
	/// Lerp rate per second for the fade-in.
	/// </summary>
	[SerializeField]
	private float showUpSpeed = 10f;

	private bool isActive;

	private Camera cam;

	private CanvasGroup canvasGroup;

	/// <summary>
	/// Width in units added by SetRectSize.
	/// </summary>
	private int extraSizeOption = 159;

	/// <summary>
	/// Assigned by the first Awake and never reassigned by later managers.
	/// </summary>
	public static TooltipManager Instance;

	/// <summary>
	/// Static, so it is shared across instances. It stays the zero vector until
	/// SetControllerPosition is called.
	/// </summary>
	private static Vector3 ControllerSelectPosition;

	/// <summary>
	/// One entry of the nested lists fed to GenerateColumnSetUp. The key becomes TooltipKey for
	/// basic presets, Title for skills and PetName for pets.
	/// </summary>
	public class TooltipTypeKey
	{
		public TooltipTypeKey(TooltipType type, string tooltipKey)
		{
			this.Type = type;
			this.TooltipKey = tooltipKey;
		}

		/// <summary>
		/// Leaves Type at the enum's default value.
		/// </summary>
		public TooltipTypeKey(string tooltipKey)
		{
			this.TooltipKey = tooltipKey;
		}

		public TooltipType Type;

		public string TooltipKey = "";
	}
}
