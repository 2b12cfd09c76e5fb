namespace RenneVel.GeneralLedger.FixedAssets;

/// <summary>A kind of asset: the accounts its cost, depreciation and expense post to, and its useful life.</summary>
public class FixedAssetCategory
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public Guid AssetAccountId { get; set; }
    public Guid AccumulatedDepreciationAccountId { get; set; }
    public Guid DepreciationExpenseAccountId { get; set; }
    public int UsefulLifeMonths { get; set; }
    public bool IsActive { get; set; } = true;
}

/// <summary>An asset; straight-line depreciation has been posted for it up to <see cref="DepreciatedTo"/>.</summary>
public class FixedAsset
{
    public Guid Id { get; set; }
    public string AssetNumber { get; set; }
    public string Name { get; set; }
    public Guid AssetCategoryId { get; set; }
    public string Description { get; set; }
    public DateTime AcquisitionDate { get; set; }
    public decimal Cost { get; set; }
    public decimal AccumulatedDepreciation { get; set; }
    public DateTime? DepreciatedTo { get; set; }
    public FixedAssetStatus Status { get; set; } = FixedAssetStatus.Active;
    public Guid? BranchId { get; set; }
}
