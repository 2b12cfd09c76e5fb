// Lists the payables with the status, date and outstanding filters; Settle opens the settlement modal of an open payable.
$(function () {
    var statuses = { 1: 'Open', 2: 'Partially settled', 3: 'Settled' };

    function load() {
        var values = { status: $('#filterStatus').val(), from: $('#filterPayableDateFrom').val(), to: $('#filterPayableDateTo').val(), outstandingOnly: $('#filterOutstandingOnly').is(':checked') || '' };
        gl.run(gl.api('GET', '/payables' + gl.params(values)), function (payables) {
            var $table = $('#payableTable').empty().append('<thead><tr><th>Supplier</th><th>Document</th><th>Date</th><th class="text-end">Amount</th>'
                + '<th class="text-end">Paid</th><th class="text-end">Open balance</th><th>Status</th><th></th></tr></thead>');
            var $body = $('<tbody>').appendTo($table);
            payables.forEach(function (p) {
                var $settle = $('#canSettle').data('allowed') === 'True' && p.openBalance > 0 ? $('<button type="button" class="btn btn-sm btn-outline-primary payable-settle">Settle</button>').data('id', p.id) : '';
                $body.append($('<tr>').append($('<td>').text(p.supplier), $('<td>').text(p.document || ''), $('<td>').text(gl.date(p.date)),
                    $('<td class="text-end">').text(gl.money(p.amount)), $('<td class="text-end">').text(gl.money(p.paid)),
                    $('<td class="text-end">').text(gl.money(p.openBalance)), $('<td>').text(statuses[p.status]), $('<td>').append($settle)));
            });
        });
    }

    $('#btnSearch').on('click', load);
    $('#btnClear').on('click', function () { $('.search-filter').val(''); $('#filterOutstandingOnly').prop('checked', false); load(); });
    $('#payableTable').on('click', '.payable-settle', function () { gl.openModal('/GeneralLedger/Payables/Settle?Id=' + $(this).data('id')); });
    $(document).on('gl:saved', load);
    load();
});
