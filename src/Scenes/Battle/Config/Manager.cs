/*
 * Runs a paged panel. Open shows it at the first page, the next button advances with wraparound,
 * and SetPage hides every page, closes the previous one and opens the new one. The scroll-lock
 * toggle is applied to each newly opened page and again whenever it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Scenes;
using Peltevex.Game;
using Peltevex.Game.Battle;

namespace Peltevex
{
namespace Scenes.Battle.Config
{
public class Manager : MonoBehaviour
{
    public class Damage
    {
        public bool IsForceFocusSash { get; set; }
    }
    
    [SerializeField] private PageBase[] pageArray_;
    [SerializeField] private Toggle     tglScrollLock_;
    [SerializeField] private Button     btnClose_;
    [SerializeField] private Button     btnNext_;
    private PageBase   currPage_ = null;
        
    private int pageIndex_;

    /// <summary>
    /// A direct cast, so the slot must hold a Page01, or an InvalidCastException is thrown.
    /// </summary>
    public Page01 P01
    {
        get { return (Page01)pageArray_[0]; }
    }
    public Page02 P02
    {
        get { return (Page02)pageArray_[1]; }
    }
    
    public static Manager Create()
    {
        return null;
    }
    
    public void Open()
    {
        gameObject.SetActive(true);
        if (pageArray_.Length == 0)
        {
            return;
        }
        pageIndex_ = 0;
        SetPage();
    }
    
    public void Close()
    {
        gameObject.SetActive(false);
    }

    public static void EventTriggerRateLog(string log, bool isEnd = false)
    {
    }

    public static void LogStop()
    {
    }
    public static void LogStart()
    {
    }

    /// <summary>
    /// Wires the next button and leaves the panel hidden until Open.
    /// </summary>
    private void Setup()
    {
    	btnNext_.onClick.AddListener(
    		() => 
    		{
    			pageIndex_++;
                SetPage();
            });
        gameObject.SetActive(false);
    }
    
    private void SetPage()
    {
    	// Wraps past the last page: with three pages, index 3 becomes 0.
    	if (pageIndex_ >= pageArray_.Length)
    	{
    		pageIndex_ = 0;
    	}
    	var newPage = pageArray_[pageIndex_];
        // An empty slot leaves the current page shown, although the index has already moved.
        if (newPage == null)
        {
            return;
        }
        
        foreach (var page in pageArray_)
        {
            if (page != null) page.gameObject.SetActive(false);
        }
        
        if (currPage_ != null)
        {
            currPage_.Close();
        }
        currPage_ = newPage;
        
        currPage_.gameObject.SetActive(true);
        currPage_.Open();
        
        PageScrollLock();
    }

    /// <summary>
    /// Requires currPage_ to be set, which SetPage guarantees.
    /// </summary>
    private void PageScrollLock()
    {
        if (tglScrollLock_.isOn)
        {
            currPage_.Lock();
        }
        else
        {
            currPage_.UnLock();
        }
    }
    
    private void Awake()
    {
        tglScrollLock_.onValueChanged.AddListener(
            isOn => 
            {
                PageScrollLock();
            });
        btnClose_.onClick.AddListener(
            () =>
            {
                Close();
            });
    }
    
    private void Start()
    {
    }
    
    private void Update()
    {
    }
    
    private void OnDestroy()
    {
    }
    

}
} // Battle
} // Peltevex
