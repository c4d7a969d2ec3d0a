/*
 * Keeps one billing controller alive across scenes and grants in-app purchases. Awake keeps the
 * first instance and destroys later copies, and Instance can also find one on demand. Start asks
 * the native billing plugin for the product list, and OnEnable and OnDisable attach and detach the
 * billing event handlers. Results of purchases and restores are matched against PurchaseId, where
 * a match on the first entry hides the ad banner and sets the flag that hides ads.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;

public class PurchaseController : MonoBehaviour {

    // Use this for initialization
	
    private static PurchaseController _instance;
    public string[]  PurchaseId;
    /// <summary>
    /// The private constructor stops other code from calling new, while Unity still creates the
    /// component itself.
    /// </summary>
    private PurchaseController()
    {

    }
    public static PurchaseController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PurchaseController>();

                // Marks the found object to outlive scene loads; if the scene has no controller,
                // the getter returns null.
                if (_instance)
                    if (_instance.gameObject)
                        DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void Awake()
    {
        Debug.Log("Awake called !" + name);
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A second controller, for example one from reloading the scene, destroys its own game
            // object so that only the first remains.
            if (this != _instance)
                Destroy(this.gameObject);
        }
    }

    void Start()
    {
        RequestBillingProducts();
    }

    public void BuyProduct(int num)
    {
        // num indexes the product list in the plugin settings, so 0 buys the first configured
        // product; it is not an index into PurchaseId.
        NPBinding.Billing.BuyProduct(NPSettings.Billing.Products[num]);
    }

    public void RestoreProduct()
    {
        // Fetch your purchased products from Store
        NPBinding.Billing.RestorePurchases();
    }
    public void RequestBillingProducts()
    {
        NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
    }

    void OnEnable()
    {
        // Register for events
        Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
        Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;
    }
    void OnDisable()
    {
        // Un-Register for events
        Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
        Billing.DidFinishRestoringPurchasesEvent -= OnDidFinishRestoringPurchases;
    }
    private void OnDidFinishRestoringPurchases(BillingTransaction[] _transactions, string _error)
    {
        Debug.Log(string.Format("Received restore purchases response. Error = {0}.", _error.GetPrintableString()));
        
        // Only a non-null array is scanned, and each restored product is checked against
        // PurchaseId so a restored ad removal takes effect again.
        if (_transactions != null)
        {
            Debug.Log(string.Format("Count of transaction information received = {0}.", _transactions.Length));

            // Apply business logic
            foreach (var _transaction in _transactions)
            {
                Debug.Log("Product Identifier = " + _transaction.ProductIdentifier);
                if (_transaction.ProductIdentifier == PurchaseId[0]) // product id of remove ads
                {
                   ConsoliAds.Instance.HideBanner();
                    ConsoliAds.Instance.hideAds = true;
                }
                else if (_transaction.ProductIdentifier == PurchaseId[1])//second product
                {

                }
            }
        }
        ;
    }
    
    private void OnDidFinishTransaction(BillingTransaction _transaction)
    {
        // Do whatever you do in-app billing transaction completion :)
        if (_transaction != null && _transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS
         && _transaction.TransactionState == eBillingTransactionState.PURCHASED)
        {
            // Reached only for a transaction that is verified and in the purchased state.
            if (_transaction.ProductIdentifier == PurchaseId[0])//product id of remove ads
            {
                ConsoliAds.Instance.HideBanner();
                ConsoliAds.Instance.hideAds = true;
            }
            else if (_transaction.ProductIdentifier == PurchaseId[1])//second product
            {

            }
        }
    }

    private void OnDidFinishProductsRequest(BillingProduct[] _regProductsList, string _error)
    {
        if (_error == null)
        {

        }
        else
        {

        }
    }
}
