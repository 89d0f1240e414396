/*
 * Shows the division board for one picture in a modal popup. OnEnable animates the board in and
 * rebuilds its tiles. Each uncleared division shows a tile sprite and skin, while each cleared
 * division shows its own block cut from the picture's texture. The textures and sprites created
 * for the blocks are kept and destroyed on the next rebuild. CloseButton animates the popup out
 * and deactivates it, so the next activation runs OnEnable again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Popup : MonoBehaviour
{
    /// <summary>
    /// Must be set before activation, since OnEnable reads it immediately.
    /// </summary>
    public string key;
    [SerializeField]
    private Transform board;
    [SerializeField]
    private Transform grid;
    [SerializeField]
    private Text completeDivisionText;
    public Sprite[] tileSprites;
    public Sprite[] tileSkinSprites;
    /// <summary>
    /// Holds the textures and sprites created by the previous SetTiles call so that they can be
    /// destroyed on the next call.
    /// </summary>
    private List<Object> tileImages = new List<Object>();

    void OnEnable()
    {
        // CloseButton leaves the board at scale 0, so each reopen grows it back from zero.
        board.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        GetComponent<Image>().DOFade(0.5f, 0.5f);
        SetTiles();
    }

    void SetTiles()
    {
        foreach (Object tileImage in tileImages)
        {
            Destroy(tileImage);
        }
        tileImages.Clear();

        ImageInfo imageInfo = ImageInfoManager.Instance.normalImageInfoContainer[key];
        // The cell count's x value gives the column count, and only the first x*y grid children
        // are used. completeDivision needs at least x*y entries.
        grid.GetComponent<GridLayoutGroup>().constraintCount = (int)imageInfo.gridByCellCount.x;
        int completeCount = 0;
        for (int i = 0; i < grid.childCount; i++)
        {
            if (i < (int)imageInfo.gridByCellCount.x * (int)imageInfo.gridByCellCount.y)
            {
                grid.GetChild(i).gameObject.SetActive(true);
                grid.GetChild(i).GetChild(0).gameObject.SetActive(false);

                if (UserDatabase.Instance.userData.mapData[key].completeDivision[i].Equals("0"))
                {
                    // Sprite index is row plus column. For example, in a 3-column grid, tile 4 is
                    // row 1, column 1, giving index 2.
                    grid.GetChild(i).GetComponent<Image>().sprite = tileSprites[i / (int)imageInfo.gridByCellCount.x + i % (int)imageInfo.gridByCellCount.x];
                    grid.GetChild(i).GetChild(1).GetComponent<Image>().sprite = tileSkinSprites[i / (int)imageInfo.gridByCellCount.x + i % (int)imageInfo.gridByCellCount.x];
                    grid.GetChild(i).GetChild(1).gameObject.SetActive(true);

                    // Child 0 is shown when PlayerPrefs holds an entry named "{key}_{i}".
                    if (PlayerPrefs.HasKey(string.Format("{0}_{1}", key, i)))
                    {
                        grid.GetChild(i).GetChild(0).gameObject.SetActive(true);
                    }
                }
                else
                {
                    Texture2D imageBlock = new Texture2D(imageInfo.size, imageInfo.size);
                    imageBlock.filterMode = FilterMode.Point;
                    // Texture rows count up from the bottom, so the row offset is measured from
                    // the top. For example, with size 100, height 300 and 3 columns, tile 4 reads
                    // the block at (100, 100).
                    imageBlock.SetPixels(imageInfo.sprite.texture.GetPixels((i % (int)imageInfo.gridByCellCount.x) * imageInfo.size, imageInfo.height - (i / (int)imageInfo.gridByCellCount.x + 1) * imageInfo.size, imageInfo.size, imageInfo.size));
                    grid.GetChild(i).GetComponent<Image>().sprite = Sprite.Create(imageBlock, new Rect(0, 0, imageInfo.size, imageInfo.size), new Vector2(0.5f, 0.5f));
                    tileImages.Add(imageBlock);
                    tileImages.Add(grid.GetChild(i).GetComponent<Image>().sprite);

                    // The skin stays over cleared divisions until the whole map is clear.
                    if (UserDatabase.Instance.userData.mapData[key].isClear.Equals("0"))
                    {
                        grid.GetChild(i).GetChild(1).gameObject.SetActive(true);
                        grid.GetChild(i).GetChild(1).GetComponent<Image>().sprite = tileSkinSprites[i / (int)imageInfo.gridByCellCount.x + i % (int)imageInfo.gridByCellCount.x];
                    }
                    else
                    {
                        grid.GetChild(i).GetChild(1).gameObject.SetActive(false);   
                    }

                    completeCount++;
                }
            }
            else
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
        }

        completeDivisionText.text = string.Format("{0} / {1}", completeCount, UserDatabase.Instance.userData.mapData[key].completeDivision.Count);
    }

    public void CloseButton()
    {
        SoundManager.Instance.PlaySFX("Button");
        board.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        // The popup deactivates only after the fade-out completes.
        GetComponent<Image>().DOFade(0f, 0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
