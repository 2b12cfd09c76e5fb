// Record a statement balance against the ledger balance of a cash/bank account and show the difference.
$(async function () {
    var names = {};
    await gl.fillCashBank('#reconcileAccount', new URLSearchParams(location.search).get('id'));
    $('#reconcileAccount option').each(function () { names[this.value] = $(this).text(); });
    $('#reconcileDate').val(new Date().toISOString().substring(0, 10));

    function load() {
        gl.api('GET', '/cash-bank/reconciliations').then(function (items) {
            $('#reconciliationsBody').empty().append(items.map(function (r) {
                return $('<tr>').append($('<td>').text(gl.date(r.date)), $('<td>').text(names[r.cashBankAccountId] || ''),
                    $('<td class="text-end">').text(gl.money(r.statementBalance)), $('<td class="text-end">').text(gl.money(r.ledgerBalance)),
                    $('<td class="text-end">').text(gl.money(r.difference)));
            }));
        });
    }

    $('#reconcileForm').on('submit', function (e) {
        e.preventDefault();
        var input = { cashBankAccountId: $('#reconcileAccount').val() || null, date: $('#reconcileDate').val() || undefined, statementBalance: Number($('#statementBalance').val()) || 0 };
        gl.run(gl.api('POST', '/cash-bank/reconciliations', input), function (r) {
            gl.message('Ledger balance ' + gl.money(r.ledgerBalance) + ', difference ' + gl.money(r.difference) + '.', r.difference === 0);
            load();
        });
    });
    load();
});
