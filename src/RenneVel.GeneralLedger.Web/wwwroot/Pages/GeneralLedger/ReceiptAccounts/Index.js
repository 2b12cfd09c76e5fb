// Lists the receipt accounts; New and Edit open the Create and Edit modals.
$(function () {
    var $body = $('#receiptAccountsBody');

    async function load() {
        var accounts = {};
        (await gl.api('GET', '/accounts')).items.forEach(function (a) { accounts[a.id] = a.code + ' ' + a.name; });
        $body.empty();
        (await gl.api('GET', '/receipt-accounts')).forEach(function (r) {
            var $edit = $body.data('can-edit') === 'True' ? $('<button type="button" class="btn btn-sm btn-outline-primary receipt-account-edit">Edit</button>').data('id', r.id) : '';
            $body.append($('<tr>').append($('<td>').text(r.name), $('<td>').text(r.kind), $('<td>').text(accounts[r.accountId] || ''),
                $('<td>').text(r.isActive ? 'Yes' : 'No'), $('<td>').append($edit)));
        });
    }

    $('#btnNewReceiptAccount').on('click', function () { gl.openModal('/GeneralLedger/ReceiptAccounts/Create'); });
    $body.on('click', '.receipt-account-edit', function () { gl.openModal('/GeneralLedger/ReceiptAccounts/Edit?Id=' + $(this).data('id')); });
    $(document).on('gl:saved', load);
    gl.run(load());
});
