// The create and edit modal of a fixed asset category.
(async function () {
    var id = $('#assetCategoryId').val();
    var category = id ? (await gl.api('GET', '/fixed-asset-categories')).find(function (c) { return c.id === id; }) : {};
    await gl.fillAccounts('#categoryAssetAccount', category.assetAccountId);
    await gl.fillAccounts('#categoryAccumulatedAccount', category.accumulatedDepreciationAccountId);
    await gl.fillAccounts('#categoryExpenseAccount', category.depreciationExpenseAccountId);
    if (id) {
        $('#categoryCode').val(category.code);
        $('#categoryName').val(category.name);
        $('#categoryUsefulLife').val(category.usefulLifeMonths);
        $('#categoryActive').prop('checked', category.isActive);
    }
    $('#btnAssetCategorySave').on('click', function () {
        var input = gl.values('#assetCategoryForm');
        input.usefulLifeMonths = Number(input.usefulLifeMonths) || 0;
        input.isActive = $('#categoryActive').is(':checked');
        gl.saveById('/fixed-asset-categories', id, input, '#assetCategoryModal', '#assetCategory-error');
    });
})();
