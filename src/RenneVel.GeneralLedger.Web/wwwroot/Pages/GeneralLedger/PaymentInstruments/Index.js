// Lists the payment instruments; New and Edit open the Create and Edit modals.
$(function () {
    var $body = $('#instrumentsBody');

    async function load() {
        var accounts = {};
        (await gl.api('GET', '/accounts')).items.forEach(function (a) { accounts[a.id] = a.code + ' ' + a.name; });
        $body.empty();
        (await gl.api('GET', '/payment-instruments')).forEach(function (i) {
            var $edit = $body.data('can-edit') === 'True' ? $('<button type="button" class="btn btn-sm btn-outline-primary instrument-edit">Edit</button>').data('id', i.id) : '';
            $body.append($('<tr>').append($('<td>').text(i.instrumentType), $('<td>').text(i.displayName), $('<td>').text(i.handle),
                $('<td>').text(accounts[i.settlementAccountId] || ''), $('<td>').text(i.isActive ? 'Yes' : 'No'), $('<td>').append($edit)));
        });
    }

    $('#btnNewInstrument').on('click', function () { gl.openModal('/GeneralLedger/PaymentInstruments/Create'); });
    $body.on('click', '.instrument-edit', function () { gl.openModal('/GeneralLedger/PaymentInstruments/Edit?Id=' + $(this).data('id')); });
    $(document).on('gl:saved', load);
    gl.run(load());
});
