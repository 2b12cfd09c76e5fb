// Bank reconciliation: the ledger of one cash/bank account over the period, set against its last statement balance.
$(function () {
    function load() {
        var values = { cashBankAccountId: $('#cashBankAccount').val(), from: $('#fromDate').val(), to: $('#toDate').val() };
        gl.run(gl.api('GET', '/reports/bank-reconciliation' + gl.params(values)), function (result) {
            $('#gl-message').attr('class', '').text('');
            $('#openingBalance').text(gl.money(result.openingBalance));
            $('#openingRow').show();
            var $table = $('#bankRecTable').empty().append('<thead><tr><th>Date</th><th>Reference</th><th>Source</th>'
                + '<th class="text-end">Debit</th><th class="text-end">Credit</th><th class="text-end">Balance</th></tr></thead>');
            var $body = $('<tbody>').appendTo($table);
            result.lines.forEach(function (l) {
                $body.append($('<tr>').append($('<td>').text(gl.date(l.date)), $('<td>').text((l.reference || '') + (l.description ? ' ' + l.description : '')),
                    $('<td>').text(l.source || ''), $('<td class="text-end">').text(l.debit ? gl.money(l.debit) : ''),
                    $('<td class="text-end">').text(l.credit ? gl.money(l.credit) : ''), $('<td class="text-end">').text(gl.money(l.balance))));
            });
            $('#totalDebit').text(gl.money(result.totalDebit));
            $('#totalCredit').text(gl.money(result.totalCredit));
            $('#closingBalance').text(gl.money(result.closingBalance));
            $('#statementBalance').text(result.statementBalance === null ? '-' : gl.money(result.statementBalance) + ' (' + gl.date(result.statementDate) + ')');
            $('#statementDifference').text(result.difference === null ? '-' : gl.money(result.difference));
            $('#totalsRow').show();
        });
    }

    $('#btnSearch').on('click', load);
    $('#btnClear').on('click', function () { $('#cashBankAccount, #fromDate, #toDate').val(''); });
    gl.fillCashBank('#cashBankAccount');
});
