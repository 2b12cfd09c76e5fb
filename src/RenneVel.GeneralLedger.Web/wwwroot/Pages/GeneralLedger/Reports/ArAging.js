// Accounts receivable aging: the open receivables of each reference by age on the chosen date.
$(function () {
    var buckets = ['current', 'days31To60', 'days61To90', 'over90', 'total'];

    function load() {
        gl.run(gl.api('GET', '/reports/ar-aging' + ($('#asOf').val() ? '?asOf=' + $('#asOf').val() : '')), function (result) {
            $('#gl-message').attr('class', '').text('');
            var $table = $('#arAgingTable').empty().append('<thead><tr><th>Reference</th><th class="text-end">0-30</th><th class="text-end">31-60</th>'
                + '<th class="text-end">61-90</th><th class="text-end">Over 90</th><th class="text-end">Total</th></tr></thead>');
            var $body = $('<tbody>').appendTo($table);
            result.items.forEach(function (row) {
                $body.append($('<tr>').append($('<td>').text(row.reference), buckets.map(function (b) { return $('<td class="text-end">').text(gl.money(row[b])); })));
            });
            ['Current', 'Days31To60', 'Days61To90', 'Over90'].forEach(function (name, i) { $('#total' + name).text(gl.money(result.totals[buckets[i]])); });
            $('#grandTotal').text(gl.money(result.totals.total));
            $('#totalsRow').show();
        });
    }

    $('#btnSearch').on('click', load);
    $('#btnClear').on('click', function () { $('#asOf').val(''); });
    $('#asOf').val(new Date().toISOString().substring(0, 10));
});
