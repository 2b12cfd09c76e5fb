// The edit modal: name, category and description, saved by the page's POST handler.
(async function () {
    var id = $('#editAssetId').val();
    var asset = await gl.api('GET', '/fixed-assets/' + id);
    var $category = $('#editAssetCategorySelect').empty();
    (await gl.api('GET', '/fixed-asset-categories?activeOnly=true')).forEach(function (c) { $category.append($('<option>').val(c.id).text(c.code + ' ' + c.name)); });
    $category.val(asset.assetCategoryId);
    $('#editAssetName').val(asset.name);
    $('#editAssetDescription').val(asset.description);
    $('#btnFixedAssetEditSave').on('click', function () {
        gl.postPage('/GeneralLedger/FixedAssets/Edit', {
            'ViewModel.Id': id, 'ViewModel.Name': $('#editAssetName').val(), 'ViewModel.AssetCategoryId': asset.assetCategoryId,
            'ViewModel.SelectedAssetCategoryId': $category.val(), 'ViewModel.Description': $('#editAssetDescription').val()
        }, '#fixedAssetEditModal', '#editAssetName-error');
    });
})();
