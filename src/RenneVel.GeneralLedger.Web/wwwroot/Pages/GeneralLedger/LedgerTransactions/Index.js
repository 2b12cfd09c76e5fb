// Lists the posted ledger lines with a running balance, filtered by date and account.
$(function () {
    function load() {
        gl.run(gl.api('GET', '/ledger-transactions' + gl.query('#ledgerFilter')), function (lines) {
            var $body = $('#ledgerBody').empty();
            var balance = 0;
            lines.forEach(function (l) {
                balance += l.debit - l.credit;
                $body.append($('<tr>').append(
                    $('<td>').text(gl.date(l.date)), $('<td>').text((l.reference || '') + (l.description ? ' ' + l.description : '')),
                    $('<td>').text(l.accountCode + ' ' + l.accountName), $('<td class="text-end">').text(l.debit ? gl.money(l.debit) : ''),
                    $('<td class="text-end">').text(l.credit ? gl.money(l.credit) : ''), $('<td class="text-end">').text(gl.money(balance))));
            });
        });
    }

    $('#ledgerFilter').on('submit', function (e) { e.preventDefault(); load(); });
    gl.fillAccounts('#AccountId', null, '').then(load);
});
