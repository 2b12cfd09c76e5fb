// The new fixed asset modal: saving posts the acquisition journal against the paying account.
(async function () {
    var $category = $('#createAssetCategory').append('<option value=""></option>');
    (await gl.api('GET', '/fixed-asset-categories?activeOnly=true')).forEach(function (c) { $category.append($('<option>').val(c.id).text(c.code + ' ' + c.name)); });
    await gl.fillAccounts('#createPaidFrom');
    $('#createAcquisitionDate').val(new Date().toISOString().substring(0, 10));
    $('#btnFixedAssetCreateSave').on('click', function () {
        var input = gl.values('#fixedAssetCreateForm');
        input.cost = Number(input.cost) || 0;
        input.acquisitionDate = input.acquisitionDate || '0001-01-01';
        gl.save('POST', '/fixed-assets', input, '#fixedAssetCreateModal', '#createAsset-error');
    });
})();
