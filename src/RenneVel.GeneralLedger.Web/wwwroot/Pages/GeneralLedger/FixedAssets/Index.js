// Lists the fixed assets with the code, name, category and status filters; New, Edit and Dispose open their modals; Run depreciation posts the depreciation due today.
$(function () {
    var statuses = { 1: 'Active', 2: 'Disposed', 3: 'Fully depreciated' };
    var rights = $('#fixedAssetRights').data();
    var categories = {};

    function load() {
        var values = { code: $('#filterCode').val(), name: $('#filterName').val(), assetCategoryId: $('#filterCategory').val(), status: $('#filterStatus').val() };
        gl.run(gl.api('GET', '/fixed-assets' + gl.params(values)), function (assets) {
            var $table = $('#fixedAssetTable').empty().append('<thead><tr><th>Number</th><th>Name</th><th>Category</th><th>Acquired</th><th class="text-end">Cost</th>'
                + '<th class="text-end">Accumulated depreciation</th><th class="text-end">Net book value</th><th>Status</th><th></th></tr></thead>');
            var $body = $('<tbody>').appendTo($table);
            assets.forEach(function (a) {
                var $actions = $('<td>');
                if (rights.edit === 'True') {
                    $actions.append($('<button type="button" class="btn btn-sm btn-outline-primary me-1 asset-edit">Edit</button>').data('id', a.id));
                }
                if (rights.dispose === 'True' && a.status === 1) {
                    $actions.append($('<button type="button" class="btn btn-sm btn-outline-danger asset-dispose">Dispose</button>').data('id', a.id));
                }
                $body.append($('<tr>').append($('<td>').text(a.assetNumber), $('<td>').text(a.name), $('<td>').text(categories[a.assetCategoryId] || ''),
                    $('<td>').text(gl.date(a.acquisitionDate)), $('<td class="text-end">').text(gl.money(a.cost)),
                    $('<td class="text-end">').text(gl.money(a.accumulatedDepreciation)), $('<td class="text-end">').text(gl.money(a.netBookValue)),
                    $('<td>').text(statuses[a.status]), $actions));
            });
        });
    }

    $('#btnSearch').on('click', load);
    $('#btnClear').on('click', function () { $('.search-filter, #filterCategory, #filterStatus').val(''); load(); });
    $('#btnCreateFixedAsset').on('click', function () { gl.openModal('/GeneralLedger/FixedAssets/Create'); });
    $('#fixedAssetTable').on('click', '.asset-edit', function () { gl.openModal('/GeneralLedger/FixedAssets/Edit?id=' + $(this).data('id')); })
        .on('click', '.asset-dispose', function () { gl.openModal('/GeneralLedger/FixedAssets/Dispose?id=' + $(this).data('id')); });
    $('#btnRunDepreciation').on('click', function () {
        if (confirm('Post the depreciation due up to today for all active assets?')) {
            gl.run(gl.api('POST', '/fixed-assets/run-depreciation', {}), function (result) {
                gl.message('Depreciation of ' + gl.money(result.amount) + ' was posted.', true);
                load();
            });
        }
    });
    $(document).on('gl:saved', load);
    gl.run(gl.api('GET', '/fixed-asset-categories'), function (list) {
        $('#filterCategory').append('<option value=""></option>');
        list.forEach(function (c) {
            categories[c.id] = c.code + ' ' + c.name;
            $('#filterCategory').append($('<option>').val(c.id).text(categories[c.id]));
        });
        load();
    });
});
