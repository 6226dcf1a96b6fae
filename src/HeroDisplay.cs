/*
 * A shop slot that shows one hero's cost, icon and name, and hands that hero to the shop's dragger
 * when pressed. Initialize must run before any press, because the press uses the shop it stores. A
 * pressed icon is dimmed to half alpha and restored on release or drag end. Selling clears the
 * hero, which disables dragging, tooltips and that restore.
 */
using Heroes;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroDisplay : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IDropHandler, IPointerEnterHandler, IPointerExitHandler, IHeroHolder
{
    public Hero MyHero;
    [SerializeField] TMP_Text costText;
    [SerializeField] Image icon;
    [SerializeField] GameObject lockerObject;
    [SerializeField] TMP_Text nameText;

    public Hero GetHero()
    {
        return MyHero;
    }

    private ShopWindow shop;

    private Color startingColor;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!MyHero)
        {
            // Clearing pointerDrag cancels the drag for a sold or empty slot, so no further drag
            // events reach this object.
            eventData.pointerDrag = null;
            return;
        }

    }

    public void OnDrag(PointerEventData eventData)
    {
        
    }

    public void OnDrop(PointerEventData eventData)
    {
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (MyHero)
        {
            DeFade();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!MyHero)
        {
            return;
        }
        shop.Dragger.SetUp(MyHero);
        TooltipManager.Instance.End();
        Fade();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (MyHero && !eventData.dragging)
        {
            ShopTooltip.Instance.SetUp(MyHero);
            AudioMenuOpener.Play(Data.SoundType.ButtonDefault);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance.End();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TooltipManager.Instance.End();
        shop.Dragger.End();
        if (MyHero)
        {
            DeFade();
        }
    }

    private void Awake()
    {
        // Cached so Fade and DeFade always start from the original color rather than an already
        // faded one.
        startingColor = icon.color;
    }

    public void SetSold()
    {
        // Fully transparent; since MyHero becomes null, DeFade never runs for this slot again, and
        // Initialize doesn't reset the color, so the icon stays hidden.
        icon.color = new Color(0, 0, 0, 0);
        costText.text = "Sold!";
        nameText.text = "";
        MyHero = null;
        LockSwitch(false);
    }

    public void Initialize(Hero hero, ShopWindow shop)
    {
        this.shop = shop;
        // <sprite=0> is TextMeshPro markup that places the first sprite of the text's sprite asset
        // after the cost.
        costText.text = $"{hero.Cost}<sprite=0>";
        icon.sprite = hero.Sprite;
        nameText.text = hero.Name;
        MyHero = hero;
    }

    public void LockSwitch(bool state)
    {
        lockerObject.SetActive(state);
    }

    void Fade()
    {
        var tempColor = startingColor;
        tempColor.a = 0.5f;
        icon.color = tempColor;
    }

    void DeFade()
    {
        icon.color = startingColor;
    }
}
