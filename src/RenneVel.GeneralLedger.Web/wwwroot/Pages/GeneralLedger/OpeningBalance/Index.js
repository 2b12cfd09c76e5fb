// Enter an opening balance per leaf account and post them as one balanced journal.
$(async function () {
    $('#Date').val(new Date().toISOString().substring(0, 10));
    var accounts = (await gl.api('GET', '/accounts?activeFilter=Active&onlyLeaf=true')).items;
    accounts.forEach(function (a) {
        $('#openingBalanceBody').append($('<tr>').attr('data-account', a.id).append(
            $('<td>').text(a.code + ' ' + a.name),
            $('<td>').append('<input type="number" step="0.01" min="0" class="form-control form-control-sm text-end debit" />'),
            $('<td>').append('<input type="number" step="0.01" min="0" class="form-control form-control-sm text-end credit" />')));
    });

    function lines() {
        return $('#openingBalanceBody tr').map(function () {
            return { accountId: $(this).data('account'), debit: Number($(this).find('.debit').val()) || 0, credit: Number($(this).find('.credit').val()) || 0 };
        }).get().filter(function (l) { return l.debit || l.credit; });
    }

    $('#openingBalanceBody').on('input', 'input', function () {
        $('#totalDebit').text(gl.money(lines().reduce(function (s, l) { return s + l.debit; }, 0)));
        $('#totalCredit').text(gl.money(lines().reduce(function (s, l) { return s + l.credit; }, 0)));
    });
    $('#openingBalanceForm').on('submit', function (e) {
        e.preventDefault();
        gl.run(gl.api('POST', '/opening-balance', { date: $('#Date').val(), reference: $('#Reference').val(), lines: lines() }), function () {
            $('#openingBalanceBody input').val('');
            gl.message('The opening balance is posted.', true);
        });
    });
});
