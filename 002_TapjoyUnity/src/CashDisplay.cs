/*
 * Shows a cash price as an icon with a comma-formatted label, plus an optional discount badge
 * placed relative to the parent sprite of a given transform. Awake applies the current
 * localization to the whole object. SetCash fills the texts and shows or hides the badge. It then
 * adds the parent sprite's depth to each widget so they draw above it, and centres the icon and
 * label horizontally.
 */
using UnityEngine;

public class CashDisplay : MonoBehaviour
{
    [SerializeField]
    UILabel m_Cash = null;

    [SerializeField]
    UISprite m_Icon = null;

    [SerializeField]
    GameObject m_DiscountGorup = null;


    [SerializeField]
    UISprite m_DiscountBG = null;

    [SerializeField]
    UISprite m_DiscountIcon = null;

    [SerializeField]
    UISprite m_DiscountLine = null;

    [SerializeField]
    UILabel m_DiscountValue = null;

    [SerializeField]
    UILabel m_DiscountInfo = null;
		
		public void Awake()
		{
			GameMgr.UI.UpdateLocalization(Localization.language, this.gameObject, true);
		}
		
    public void SetCash(uint value, uint discountValue, Transform tr, Color color, bool bWithString)
    {
        m_Cash.text = UIMgr.MakeCommaNum(value);
        m_Cash.color = color;

        GameMgr.Icon.SetIcon(m_Icon, ResourceType.CASH, 0);

        UISprite goParent = null;
        // tr.parent must exist and carry a UISprite, because its depth is read below even when no
        // badge is shown.
        Transform parentTr = tr.parent;

        goParent = parentTr.gameObject.GetComponent<UISprite>();

        // Equal prices mean no discount, so the badge is hidden and only the plain price is laid
        // out.
        if (value == discountValue)
        {
            m_DiscountGorup.SetActive(false);
        }
        else
        {         
            m_DiscountGorup.SetActive(true);

            // A discount price of zero shows localized free text with no cash icon, placed further
            // left than a numeric price.
            if (discountValue == 0)
            {
                m_DiscountIcon.gameObject.SetActive(false);

                m_DiscountValue.text = UIMgr.GetString("&(UI_BTN_LABEL_FREE_DESC)");

                m_DiscountValue.transform.localPosition = new Vector3(0.54f, 0, 0.0f);
            }
            else
            {
                GameMgr.Icon.SetIcon(m_DiscountIcon, ResourceType.CASH, 0);

                m_DiscountValue.text = UIMgr.MakeCommaNum(discountValue);
                m_DiscountValue.transform.localPosition = new Vector3(9f, 0, 0.0f);
            }

            m_DiscountInfo.text = UIMgr.GetString("&(UI_BTN_LABEL_FREE)");
            //사이즈 조정
            if (bWithString == true)
                m_DiscountGorup.transform.localPosition = new Vector3(54 + goParent.width / 4, 62 + goParent.height / 4, 0);
            else
                m_DiscountGorup.transform.localPosition = new Vector3(goParent.width / 2, goParent.height / 2, 0);
        }

        // Depth is added rather than assigned, so calling SetCash again on the same instance
        // stacks the parent depth a second time.
        int addDepth = goParent.depth;
        m_Cash.depth += addDepth;
        m_Icon.depth += addDepth;
        for (int i = 0; i < m_DiscountGorup.transform.childCount; i++)
        {
            UIWidget Widget = m_DiscountGorup.transform.GetChild(i).GetComponent<UIWidget>();
            if(Widget != null)
                Widget.depth += addDepth;
        }


        // Example: an icon 40 wide and a label 60 wide give a total of 140, the icon at -50 and
        // the label at 10. Since 10/10 is 1, no nudge is added. A label start whose magnitude is
        // under 10 would get half an icon width (20) added.
        int totalWidth = m_Icon.width * 2 + m_Cash.width;
        int IconStart = -(totalWidth / 2) + m_Icon.width / 2;
        int cashStart = (IconStart + (int)m_Cash.width);

        if (cashStart < 0)
            cashStart = cashStart * -1;

        if (cashStart / 10 == 0)
            cashStart += (int)m_Icon.width / 2;

        m_Icon.transform.localPosition = new Vector3(IconStart, 0, 0);
        m_Cash.transform.localPosition = new Vector3(cashStart, 0, 0);
    }
}
