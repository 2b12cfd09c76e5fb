// Lists the fixed asset categories (all, or active only); New and Edit open the Create and Edit modals.
$(function () {
    var $body = $('#assetCategoriesBody');

    async function load() {
        var accounts = {};
        (await gl.api('GET', '/accounts')).items.forEach(function (a) { accounts[a.id] = a.code + ' ' + a.name; });
        var categories = await gl.api('GET', '/fixed-asset-categories?activeOnly=' + $('#activeOnly').is(':checked'));
        $body.empty();
        categories.forEach(function (c) {
            var $edit = $body.data('can-edit') === 'True' ? $('<button type="button" class="btn btn-sm btn-outline-primary category-edit">Edit</button>').data('id', c.id) : '';
            $body.append($('<tr>').append($('<td>').text(c.code), $('<td>').text(c.name), $('<td>').text(accounts[c.assetAccountId] || ''),
                $('<td>').text(accounts[c.accumulatedDepreciationAccountId] || ''), $('<td>').text(accounts[c.depreciationExpenseAccountId] || ''),
                $('<td>').text(c.usefulLifeMonths), $('<td>').text(c.isActive ? 'Yes' : 'No'), $('<td>').append($edit)));
        });
    }

    $('#btnNewAssetCategory').on('click', function () { gl.openModal('/GeneralLedger/FixedAssetCategories/Create'); });
    $body.on('click', '.category-edit', function () { gl.openModal('/GeneralLedger/FixedAssetCategories/Edit?Id=' + $(this).data('id')); });
    $('#activeOnly').on('change', function () { gl.run(load()); });
    $(document).on('gl:saved', load);
    gl.run(load());
});
