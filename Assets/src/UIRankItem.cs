/*
 * Fills one ranking-list row from a RankData or from raw values, and blanks the fields when there
 * is no data. Both SetData overloads and SetEmpty end in the six-argument SetData. That method
 * skips any unassigned UI reference and always shows the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRankItem : MonoBehaviour {

    public Text rankNum;
	public Text userName;
	public Text userScore;
	public Image headImage;
    public Image crownImage;
	public GameObject imageIsSelf;
    public GameObject underLine;
	public Sprite defaultSprite;

	/// <summary>
	/// Clears any placeholder content before real data arrives.
	/// </summary>
	void Awake() {
		SetEmpty();
	}



	/// <summary>
	/// A null entry gives a blank row that is still shown, not a hidden one, because SetEmpty also
	/// activates the object.
	/// </summary>
	public void SetData(RankData data,bool isCrown) {
		if (data != null) {
			SetData(data.rankNum, data.userName, data.userScore, data.userHead, isCrown, data.isSelf);
		} else {
			SetEmpty();
		}
	}

	/// <summary>
	/// Rank 0 and score -1 are values that the six-argument SetData turns into empty strings.
	/// </summary>
	public void SetEmpty() {
		SetData(0, "", -1, "", false , false);
	}

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

	/// <summary>
	/// For example, rank 0 shows "" and rank 3 shows "3"; score 0 prints "0", and only negative
	/// scores are blank.
	/// </summary>
	public void SetData(int rank,string name,int score,string image,bool isCrown,bool isSelf) {
		if (rankNum != null) {
			rankNum.text = rank > 0 ? rank.ToString() : "";
		}
		if (userName != null) {
			userName.text = name;
		}

		if (userScore != null) {
			userScore.text = score >= 0 ? score.ToString() : "";
		}
        if (crownImage != null)
        {
            crownImage.gameObject.SetActive(isCrown);
        }
		if (imageIsSelf != null) {
	        imageIsSelf.gameObject.SetActive (isSelf);
        }
        if (headImage != null)
        {
            if (string.IsNullOrEmpty(image))
            {
                headImage.sprite = defaultSprite;
            }
            else {
                headImage.sprite = GetSprite(image);
            }
        }
        SetActive(true);
    }

    /// <summary>
    /// If Facade finds no image under this name, a random player image is used instead, so the head
    /// sprite is not left empty.
    /// </summary>
    public Sprite GetSprite(string imageName)
    {
        Sprite s = Facade.Instance.GetPlayerImage(imageName);
        if(s == null)
        {
            s = Facade.Instance.RandomPlayerImage();
        }
        return s;
    }
}
